/*
 * Rewrites version 2 save JSON in place, replacing names with GUIDs found through AssetLookup. The
 * character class, seen events and event choices are handled inside runData, and the event data is
 * handled at the root. Each step removes the old name key even when the name can't be resolved; in
 * that case it logs a warning and writes no GUID. The version is set to 3 at the end whether or
 * not runData was present.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

// Migrates a v2 JSON save (string-ID based) to v3 (GUID based).
public class SaveMigration_V2 : ISaveMigration
{
    public int FromVersion => 2;

    public void Migrate(JObject data)
    {
        JObject runData = data["runData"] as JObject;
        if (runData != null)
        {
            MigrateCharacterClass(runData);
            MigrateSeenEvents(runData);
            MigrateEventChoices(runData);
        }

        // eventData lives at the root level of v2 saves
        MigrateEventData(data);

        data["version"] = 3;
    }

    private static void MigrateCharacterClass(JObject runData)
    {
        string oldName = runData["characterClassName"]?.Value<string>();
        runData.Remove("characterClassName");

        // A missing or empty name leaves runData with neither the old key nor characterClassGuid.
        if (string.IsNullOrEmpty(oldName))
        {
            return;
        }

        CharacterClass characterClass = AssetLookup.GetCharacterClass(oldName);

        if (characterClass != null)
        {
            runData["characterClassGuid"] = characterClass.guid;
        }
        else
        {
            Debug.LogWarning($"Save migration: could not resolve character class '{oldName}'");
        }
    }

    private static void MigrateSeenEvents(JObject runData)
    {
        JArray oldNames = runData["seenEventNames"] as JArray;
        runData.Remove("seenEventNames");

        // seenEventGuids is written even when the old list was missing, as an empty array, and
        // unresolved names simply drop out. Example: names [A, X] where only A resolves give a
        // one-element array.
        JArray newGuids = new JArray();
        if (oldNames != null)
        {
            foreach (JToken token in oldNames)
            {
                string oldName = token.Value<string>();
                MapEvent mapEvent = AssetLookup.GetMapEvent(oldName);
                if (mapEvent != null)
                {
                    newGuids.Add(mapEvent.guid);
                }
                else
                {
                    Debug.LogWarning($"Save migration: could not resolve event '{oldName}'");
                }
            }
        }

        runData["seenEventGuids"] = newGuids;
    }

    private static void MigrateEventChoices(JObject runData)
    {
        JArray choices = runData["eventChoices"] as JArray;
        if (choices == null)
        {
            return;
        }

        foreach (JToken token in choices)
        {
            // Entries that aren't objects are left in the array unchanged.
            if (!(token is JObject choice))
            {
                continue;
            }

            string oldName = choice["eventName"]?.Value<string>();
            choice.Remove("eventName");

            // A choice with no name just loses the eventName key.
            if (string.IsNullOrEmpty(oldName))
            {
                continue;
            }

            MapEvent mapEvent = AssetLookup.GetMapEvent(oldName);
            if (mapEvent != null)
            {
                choice["eventGuid"] = mapEvent.guid;
            }
            else
            {
                Debug.LogWarning($"Save migration: could not resolve event choice '{oldName}'");
            }
        }
    }

    private static void MigrateEventData(JObject data)
    {
        // Saves without eventData are left as they are.
        JObject eventData = data["eventData"] as JObject;
        if (eventData == null)
        {
            return;
        }

        string oldName = eventData["eventName"]?.Value<string>();
        eventData.Remove("eventName");

        if (string.IsNullOrEmpty(oldName))
        {
            return;
        }

        MapEvent mapEvent = AssetLookup.GetMapEvent(oldName);
        if (mapEvent != null)
        {
            eventData["eventGuid"] = mapEvent.guid;
        }
        else
        {
            Debug.LogWarning($"Save migration: could not resolve event '{oldName}'");
        }
    }
}
