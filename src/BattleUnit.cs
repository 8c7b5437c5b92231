/*
 * Defines a battle unit asset holding its starting and maximum blood, starting shield, sprite,
 * behaviour branches, starting statuses, death sound, and targeting and calculator slots.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[CreateAssetMenu(fileName = "New Unit", menuName = "Game/Battle Unit")]
public class BattleUnit : ScriptableObject
{
    public string guid;
    
    public LocalizedString unitName;
    public bool isEnemy;
    
    public int startingBlood;
    public int maximumBlood;
    public int startingShield;
    
    public Sprite sprite; // empty for player

    public List<BehaviourBranch> behaviourBranches;
    public List<StartingStatus> startingStatuses;
    
    public AudioClip deathSFX;

    void OnEnable()
    {
        // Only an empty guid is replaced, so a guid already set on the asset is kept.
        if (string.IsNullOrEmpty(guid))
        {
            guid = System.Guid.NewGuid().ToString();
        }
    }
    
    [Header("Enemy Config")]
    public TargetingSlots targetingSlots = new();
    public CalculatorSlots calculatorSlots = new();
}
