/*
 * Resolves game assets kept under Resources folders by English display name, by Unity asset name,
 * or by a guid field. Each asset array is loaded on first access through its property and cached
 * in a static field. Each guid dictionary is built from that cached array the first time its
 * getter runs, so later calls reuse both. Name lookups scan the array linearly, while guid lookups
 * hash into the dictionary. Every getter returns null when nothing matches.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public static class AssetLookup
{
    /// <summary>
    /// Backing caches for the lazily loaded arrays; each stays null until its property is first
    /// read.
    /// </summary>
    private static Card[] _cards;
    private static Status[] _statuses;
    private static Artifact[] _artifacts;
    private static CardModifier[] _cardModifiers;
    private static BattleUnit[] _enemies;
    private static CharacterClass[] _characterClasses;
    private static MapEvent[] _mapEvents;
    private static EventPage[] _eventPages;
    private static Keyword[] _keywords;
    private static EnvironmentId[] _environments;

    // GUID-based dictionaries for fast lookup
    private static Dictionary<string, Card> _cardsByGuid;
    private static Dictionary<string, Status> _statusesByGuid;
    private static Dictionary<string, Artifact> _artifactsByGuid;
    private static Dictionary<string, CardModifier> _cardModifiersByGuid;
    private static Dictionary<string, BattleUnit> _enemiesByGuid;
    private static Dictionary<string, CharacterClass> _classesByGuid;
    private static Dictionary<string, MapEvent> _mapEventsByGuid;
    private static Dictionary<string, Keyword> _keywordsByGuid;
    private static Dictionary<string, EventPage> _eventPagesByGuid;
    private static Dictionary<string, EnvironmentId> _environmentsByGuid;

    /// <summary>
    /// The ??= operator loads only while the field is null, so the first read pays for
    /// Resources.LoadAll on the folder and later reads return the same array instance.
    /// </summary>
    public static Card[] Cards => _cards ??= Resources.LoadAll<Card>("Cards");
    public static Status[] Statuses => _statuses ??= Resources.LoadAll<Status>("Statuses");
    public static Artifact[] Artifacts => _artifacts ??= Resources.LoadAll<Artifact>("Artifacts");
    public static CardModifier[] CardModifiers => _cardModifiers ??= Resources.LoadAll<CardModifier>("CardModifiers");
    public static BattleUnit[] Enemies => _enemies ??= Resources.LoadAll<BattleUnit>("Enemies");
    public static CharacterClass[] CharacterClasses
        => _characterClasses ??= Resources.LoadAll<CharacterClass>("Classes");
    public static MapEvent[] MapEvents => _mapEvents ??= Resources.LoadAll<MapEvent>("Events");
    /// <summary>
    /// Reads the same Events folder as MapEvents; LoadAll filters by type, so each property gets
    /// only assets of its own type.
    /// </summary>
    public static EventPage[] EventPages => _eventPages ??= Resources.LoadAll<EventPage>("Events");
    public static Keyword[] Keywords => _keywords ??= Resources.LoadAll<Keyword>("Keywords");
    public static EnvironmentId[] Environments => _environments ??= Resources.LoadAll<EnvironmentId>("Prefabs/Environments");

    /// <summary>
    /// Name lookups compare the English entry of the localized name, so a name in another language
    /// never matches. The scan is linear, the first asset in load order wins when names repeat, and
    /// null comes back when none match.
    /// </summary>
    public static Card GetCard(string name) =>
        Cards.FirstOrDefault(c => c.Name[Language.En] == name);
    public static Status GetStatus(string name) =>
        Statuses.FirstOrDefault(s => s.Name[Language.En] == name);
    public static Artifact GetArtifact(string name) =>
        Artifacts.FirstOrDefault(a => a.Name[Language.En] == name);
    public static BattleUnit GetEnemy(string name) =>
        Enemies.FirstOrDefault(e => e.unitName[Language.En] == name);
    /// <summary>
    /// Unlike GetEnemy, this matches the Unity asset name rather than the localized unit name,
    /// scanning the same Enemies array.
    /// </summary>
    public static BattleUnit GetBattleUnit(string assetName) =>
        Enemies.FirstOrDefault(e => e.name == assetName);
    /// <summary>
    /// Character classes are matched by asset name too, not by a localized name.
    /// </summary>
    public static CharacterClass GetCharacterClass(string name) =>
        CharacterClasses.FirstOrDefault(c => c.name == name);
    public static MapEvent GetMapEvent(string name) =>
        MapEvents.FirstOrDefault(e => e.Name[Language.En] == name);
    public static Keyword GetKeyword(string name) =>
        Keywords.FirstOrDefault(k => k.Name[Language.En] == name);

    /// <summary>
    /// Gets a Card asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static Card GetCardByGuid(string guid)
    {
        // The dictionary is built once, on the first call, from the cached Cards array; later
        // calls go straight to the lookup.
        if (_cardsByGuid == null)
        {
            _cardsByGuid = new Dictionary<string, Card>();
            foreach (Card card in Cards)
            {
                // Assets with a null or empty guid are left out, so an empty guid argument always
                // returns null.
                if (!string.IsNullOrEmpty(card.guid))
                {
                    // Indexer assignment instead of Add means a duplicated guid does not throw;
                    // the asset visited last replaces the earlier one.
                    _cardsByGuid[card.guid] = card;
                }
            }
        }

        // TryGetValue throws ArgumentNullException on a null key, so callers must pass a non-null
        // guid; an unknown guid yields null.
        return _cardsByGuid.TryGetValue(guid, out Card result) ? result : null;
    }

    /// <summary>
    /// Gets a Status asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static Status GetStatusByGuid(string guid)
    {
        // Same build-once pattern as the card map, seeded from Statuses.
        if (_statusesByGuid == null)
        {
            _statusesByGuid = new Dictionary<string, Status>();
            foreach (Status status in Statuses)
            {
                if (!string.IsNullOrEmpty(status.guid))
                {
                    _statusesByGuid[status.guid] = status;
                }
            }
        }

        return _statusesByGuid.TryGetValue(guid, out Status result) ? result : null;
    }

    /// <summary>
    /// Gets an Artifact asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static Artifact GetArtifactByGuid(string guid)
    {
        // Built from Artifacts on first call, skipping assets without a guid.
        if (_artifactsByGuid == null)
        {
            _artifactsByGuid = new Dictionary<string, Artifact>();
            foreach (Artifact artifact in Artifacts)
            {
                if (!string.IsNullOrEmpty(artifact.guid))
                {
                    _artifactsByGuid[artifact.guid] = artifact;
                }
            }
        }

        return _artifactsByGuid.TryGetValue(guid, out Artifact result) ? result : null;
    }

    /// <summary>
    /// Gets a CardModifier asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static CardModifier GetCardModifierByGuid(string guid)
    {
        // Built from CardModifiers on first call, with the same duplicate and empty-guid rules.
        if (_cardModifiersByGuid == null)
        {
            _cardModifiersByGuid = new Dictionary<string, CardModifier>();
            foreach (CardModifier cardModifier in CardModifiers)
            {
                if (!string.IsNullOrEmpty(cardModifier.guid))
                {
                    _cardModifiersByGuid[cardModifier.guid] = cardModifier;
                }
            }
        }

        return _cardModifiersByGuid.TryGetValue(guid, out CardModifier result) ? result : null;
    }

    /// <summary>
    /// Gets a BattleUnit asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static BattleUnit GetEnemyByGuid(string guid)
    {
        // Keyed over the Enemies array, so it holds the same assets that GetEnemy and
        // GetBattleUnit search.
        if (_enemiesByGuid == null)
        {
            _enemiesByGuid = new Dictionary<string, BattleUnit>();
            foreach (BattleUnit enemy in Enemies)
            {
                if (!string.IsNullOrEmpty(enemy.guid))
                {
                    _enemiesByGuid[enemy.guid] = enemy;
                }
            }
        }

        return _enemiesByGuid.TryGetValue(guid, out BattleUnit result) ? result : null;
    }

    /// <summary>
    /// Gets a CharacterClass asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static CharacterClass GetCharacterClassByGuid(string guid)
    {
        // Built from CharacterClasses, which loads the Classes folder.
        if (_classesByGuid == null)
        {
            _classesByGuid = new Dictionary<string, CharacterClass>();
            foreach (CharacterClass characterClass in CharacterClasses)
            {
                if (!string.IsNullOrEmpty(characterClass.guid))
                {
                    _classesByGuid[characterClass.guid] = characterClass;
                }
            }
        }

        return _classesByGuid.TryGetValue(guid, out CharacterClass result) ? result : null;
    }

    /// <summary>
    /// Gets a MapEvent asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static MapEvent GetMapEventByGuid(string guid)
    {
        // Holds only MapEvent assets; EventPage assets from the shared Events folder go into their
        // own dictionary.
        if (_mapEventsByGuid == null)
        {
            _mapEventsByGuid = new Dictionary<string, MapEvent>();
            foreach (MapEvent mapEvent in MapEvents)
            {
                if (!string.IsNullOrEmpty(mapEvent.guid))
                {
                    _mapEventsByGuid[mapEvent.guid] = mapEvent;
                }
            }
        }

        return _mapEventsByGuid.TryGetValue(guid, out MapEvent result) ? result : null;
    }

    /// <summary>
    /// Gets a Keyword asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static Keyword GetKeywordByGuid(string guid)
    {
        if (_keywordsByGuid == null)
        {
            _keywordsByGuid = new Dictionary<string, Keyword>();
            foreach (Keyword keyword in Keywords)
            {
                if (!string.IsNullOrEmpty(keyword.guid))
                {
                    _keywordsByGuid[keyword.guid] = keyword;
                }
            }
        }

        return _keywordsByGuid.TryGetValue(guid, out Keyword result) ? result : null;
    }

    /// <summary>
    /// Gets an EventPage asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static EventPage GetEventPageByGuid(string guid)
    {
        // Kept apart from the map-event dictionary even though both come from one folder, so a
        // guid is looked up only among pages.
        if (_eventPagesByGuid == null)
        {
            _eventPagesByGuid = new Dictionary<string, EventPage>();
            foreach (EventPage eventPage in EventPages)
            {
                if (!string.IsNullOrEmpty(eventPage.guid))
                {
                    _eventPagesByGuid[eventPage.guid] = eventPage;
                }
            }
        }

        return _eventPagesByGuid.TryGetValue(guid, out EventPage result) ? result : null;
    }

    /// <summary>
    /// Gets an Environment asset by its GUID using HashMap for fast lookup.
    /// </summary>
    public static EnvironmentId GetEnvironmentByGuid(string guid)
    {
        // Built from Environments; like the others, a null guid argument throws in TryGetValue
        // rather than returning null.
        if (_environmentsByGuid == null)
        {
            _environmentsByGuid = new Dictionary<string, EnvironmentId>();
            foreach (EnvironmentId environment in Environments)
            {
                if (!string.IsNullOrEmpty(environment.guid))
                {
                    _environmentsByGuid[environment.guid] = environment;
                }
            }
        }

        return _environmentsByGuid.TryGetValue(guid, out EnvironmentId result) ? result : null;
    }
}
