using System;

// The console player: boots the game (on the scene named by the first argument, MenuScene by default),
// prints the screen, then reads commands from stdin (click [PATH], rightclick [PATH], hover PATH, set PATH VALUE,
// key KEYCODE, wait SECONDS, screen, quit) and prints the screen after each.
GameHost.Start(args.Length > 0 ? args[0] : "MenuScene");
Console.Write(GameHost.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    bool go;
    try
    {
        go = GameHost.Execute(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
        continue;
    }
    if (!go)
        break;
    Console.Write(GameHost.Screen());
}
