/*
 * Settings migration from version 1 to 2 that only bumps the version.
 */
using Newtonsoft.Json.Linq;

public class SettingsMigration_V1 : ISaveMigration
{
    public int FromVersion => 1;
    
    public void Migrate(JObject data)
    {
        data["version"] = 2;
    }
}
