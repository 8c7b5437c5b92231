using System;
using UnityEngine;

/// <summary>
/// Experience progress of a character class.
/// </summary>
[Serializable]
public class ClassProgress : IProgressible
{
    /// <summary>Current experience accumulated</summary>
    [SerializeField]
    private int experience;
    
    /// <inheritdoc/>
    public int Experience { get => experience; set => experience = value; }
    
    /// <inheritdoc/>
    public int BaseExperience => 666;
    
    /// <inheritdoc/>
    public int Level => Experience / BaseExperience;

    /// <summary>
    /// Add experience to this class.
    /// </summary>
    public void AddExperience(int amount)
    {
        // No cap and no level-up event here; the level is derived from experience whenever it is
        // read.
        experience += amount;
    }
}

    public static class ProgressibleExtensions
    {
        public static int GetNextLevelExperience(this IProgressible progressible)
        {
            // Experience needed for the next level: level 2 with base 666 needs 3 * 666 = 1998.
            return (progressible.Level + 1) * progressible.BaseExperience;
        }
        
        public static bool CanLevelUp(this IProgressible progressible)
        {
            // Since Level is Experience / BaseExperience, this is false whenever Level is already
            // current; it only turns true if Experience is set from outside in a way that skips
            // that link.
            return progressible.Experience >= progressible.GetNextLevelExperience();
        }
    }
