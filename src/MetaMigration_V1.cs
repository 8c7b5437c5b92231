/*
 * Moves JSON data from version 1 to 2 by changing only its version field.
 */
using Newtonsoft.Json.Linq;

public class MetaMigration_V1 : ISaveMigration
{
    public int FromVersion => 1;

    public void Migrate(JObject data)
    {
        data["version"] = 2;
    }
}
