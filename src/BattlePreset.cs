/*
 * Defines a battle preset asset that holds three enemy slots and an identifier generated on first
 * enable. GetActiveSlots lets callers work only with the slots that are filled.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Battle Preset", menuName = "Game/Battle Preset")]
public class BattlePreset : ScriptableObject {
    public string guid;
    public EnemySlot slot1;
    public EnemySlot slot2;
    public EnemySlot slot3;

    private void OnEnable() {
        if (string.IsNullOrEmpty(guid))
            guid = System.Guid.NewGuid().ToString();
    }

    // Returns only non-empty slots, in slot order
    public List<EnemySlot> GetActiveSlots() {
        var active = new List<EnemySlot>();
        if (!slot1.IsEmpty) active.Add(slot1);
        if (!slot2.IsEmpty) active.Add(slot2);
        if (!slot3.IsEmpty) active.Add(slot3);
        return active;
    }
}

[System.Serializable]
public class EnemySlot {
    public SlotKind kind;
    public BattleUnit specificUnit;
    public List<BattleUnit> pool;

    /// <summary>
    /// A slot whose kind is Empty still counts as filled when specificUnit is set. The pool is
    /// never checked.
    /// </summary>
    public bool IsEmpty => kind == SlotKind.Empty && specificUnit == null;
}
