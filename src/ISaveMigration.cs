/*
 * Migration steps declare the save version they upgrade from and receive the save data as a
 * JObject; MigrationResult names three outcomes.
 */
using Newtonsoft.Json.Linq;

public enum MigrationResult
{
    Success,
    TooNew,
    Failed
}

public interface ISaveMigration
{
    int FromVersion { get; }
    void Migrate(JObject data);
}
