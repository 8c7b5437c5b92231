using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runtime manager for demo mode.
/// Provides content filtering and swaps in the demo game config.
/// </summary>
public static class DemoMode
{
    /// <summary>
    /// Fixed at true, so the "inactive" branches of the checks below never run.
    /// </summary>
    public static bool Active => true;

    /// <summary>
    /// Null means no filter: while a set is null, every item of that kind is allowed.
    /// </summary>
    public static HashSet<Card> AllowedCards;
    public static HashSet<Artifact> AllowedArtifacts;
    public static HashSet<CharacterClass> AllowedClasses;

    /// <summary>
    /// Remembers the config that was in use before the demo config replaced it, so Deactivate can
    /// put it back.
    /// </summary>
    private static GameConfig originalConfig;

    /// <summary>Activate demo mode by swapping in the demo game config and setting allowed content.</summary>
    public static void Activate(GameConfig demoGameConfig, HashSet<Card> cards, HashSet<Artifact> artifacts, HashSet<CharacterClass> classes)
    {
        AllowedCards = cards;
        AllowedArtifacts = artifacts;
        AllowedClasses = classes;

        // The swap is skipped if no GameManager exists yet; the content filters are still set
        // either way.
        if (demoGameConfig != null && GameManager.Instance != null)
        {
            originalConfig = GameManager.Instance.config;
            GameManager.Instance.config = demoGameConfig;
        }
    }

    public static void Deactivate()
    {
        AllowedCards = null;
        AllowedArtifacts = null;
        AllowedClasses = null;

        // Restores the config only if Activate actually swapped it, then forgets the saved copy so
        // a second call does nothing.
        if (originalConfig != null && GameManager.Instance != null)
        {
            GameManager.Instance.config = originalConfig;
            originalConfig = null;
        }
    }

    /// <summary>Check if a card is allowed in demo mode. Always true if demo is inactive.</summary>
    public static bool IsAllowed(Card card)
    {
        // A null set allows everything of that kind; a non-null set allows only its members.
        if (!Active || AllowedCards == null)
            return true;
        return AllowedCards.Contains(card);
    }

    /// <summary>Check if an artifact is allowed in demo mode. Always true if demo is inactive.</summary>
    public static bool IsAllowed(Artifact artifact)
    {
        if (!Active || AllowedArtifacts == null)
            return true;
        return AllowedArtifacts.Contains(artifact);
    }

    /// <summary>Check if a class is allowed in demo mode. Always true if demo is inactive.</summary>
    public static bool IsAllowed(CharacterClass cc)
    {
        if (!Active || AllowedClasses == null)
            return true;
        return AllowedClasses.Contains(cc);
    }
}
