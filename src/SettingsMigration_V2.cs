/*
 * Settings migration from version 2 to 3 that adds language as 0.
 */
using Newtonsoft.Json.Linq;

public class SettingsMigration_V2 : ISaveMigration
{
    public int FromVersion => 2;
    
    public void Migrate(JObject data)
    {
        data["language"] = 0;
        data["version"] = 3;
    }
}
