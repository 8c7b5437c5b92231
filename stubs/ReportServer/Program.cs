// A stand-in for the run-stats endpoint and the bug-report webhook (not a real service): it listens on
// 127.0.0.1, answers every POST with 200 and prints each body it receives.
using System;
using System.IO;
using System.Net;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Report receiver listening on http://127.0.0.1:{port}/");

while (true)
{
    var context = listener.GetContext();
    using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
    {
        Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath}");
        Console.WriteLine(reader.ReadToEnd());
    }
    context.Response.StatusCode = 200;
    context.Response.Close();
}
