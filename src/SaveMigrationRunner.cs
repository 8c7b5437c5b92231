/*
 * Brings JSON save, meta and settings documents up to the current schema version by applying step
 * migrations in place. Each public entry point passes its own migration table and target version
 * to Run. Run reads the document's version, rejects newer data, then finds and applies one
 * migration per version step until the target is reached. Results come back as a status plus an
 * error message, which is null on success.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class SaveMigrationRunner
{
    public const int CurrentSaveVersion = 3;
    public const int CurrentMetaVersion = 2;
    public const int CurrentSettingsVersion = 3;
    
    // Ordered array: each entry migrates from version N to N+1.
    // Add new migrations here as the game evolves.
    static readonly ISaveMigration[] SaveMigrations =
    {
        new SaveMigration_V1(),
        new SaveMigration_V2(),
    };
    
    static readonly ISaveMigration[] MetaMigrations =
    {
        new MetaMigration_V1(),
    };
    
    static readonly ISaveMigration[] SettingsMigrations =
    {
        new SettingsMigration_V1(),
        new SettingsMigration_V2(),
    };
    
    public static (MigrationResult result, string error) RunSaveMigrations(JObject data)
    {
        return Run(data, SaveMigrations, CurrentSaveVersion);
    }
    
    public static (MigrationResult result, string error) RunMetaMigrations(JObject data)
    {
        return Run(data, MetaMigrations, CurrentMetaVersion);
    }
    
    public static (MigrationResult result, string error) RunSettingsMigrations(JObject data)
    {
        return Run(data, SettingsMigrations, CurrentSettingsVersion);
    }
    
    static (MigrationResult result, string error) Run(JObject data, ISaveMigration[] migrations, int currentVersion)
    {
        // A document with no version field is treated as version 1.
        var dataVersion = data["version"]?.Value<int>() ?? 1;
        
        if (dataVersion > currentVersion)
        {
            return (MigrationResult.TooNew,
                $"Save version {dataVersion} is newer than game version {currentVersion}");
        }
        
        if (dataVersion == currentVersion)
        {
            return (MigrationResult.Success, null);
        }
        
        // Steps follow the loop counter and do not re-read the version field, so each migration
        // must write the new version itself; for example, settings at version 1 with target 3 run
        // FromVersion 1 and then FromVersion 2.
        for (int v = dataVersion; v < currentVersion; v++)
        {
            ISaveMigration migration = null;
            // Migrations are matched by FromVersion, not by array position; if two share a
            // FromVersion, the first one listed wins.
            foreach (var m in migrations)
            {
                if (m.FromVersion == v)
                {
                    migration = m;
                    break;
                }
            }
            
            if (migration == null)
            {
                Debug.LogError($"Missing migration from version {v} to {v + 1}");
                return (MigrationResult.Failed,
                    $"Missing migration from version {v} to {v + 1}");
            }
            
            try
            {
                // The document is changed in place, so when a later step fails, the earlier steps
                // have already been applied.
                migration.Migrate(data);
            }
            catch (Exception e)
            {
                Debug.LogError($"Migration from version {v} to {v + 1} failed: {e.Message}");
                return (MigrationResult.Failed,
                    $"Migration from version {v} failed: {e.Message}");
            }
        }
        
        return (MigrationResult.Success, null);
    }
}
