/*
 * Groups the battle, rewards, event and shop sub-config assets into one asset; GameManager.config
 * holds it and DemoMode.Activate swaps the whole asset.
 */
using UnityEngine;

// --- GameConfig: master container referencing sub-configs ---

[CreateAssetMenu(fileName = "GameConfig", menuName = "Game/Configs/Game Config")]
public class GameConfig : ScriptableObject
{
    public BattleConfig Battle;
    public RewardsConfig Rewards;
    public EventConfig Events;
    public ShopConfig Shop;
}
