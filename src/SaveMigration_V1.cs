/*
 * Upgrades JSON data from version 1 to 2, touching nothing but the version field.
 */
using Newtonsoft.Json.Linq;

public class SaveMigration_V1 : ISaveMigration
{
    public int FromVersion => 1;

    public void Migrate(JObject data)
    {
        data["version"] = 2;
    }
}
