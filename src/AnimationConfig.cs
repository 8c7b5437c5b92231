/*
 * Asset of animation tuning values, grouped under inspector headers for tooltips, the health bar,
 * units, flashes, artifacts, dissolves, events, scene transitions and card movement. The field
 * initializers are only defaults for newly created assets; a saved asset keeps its own serialized
 * values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AnimationConfig", menuName = "Game/Configs/Animation Config")]
public class AnimationConfig : ScriptableObject
{
    [Header("Tooltips")]
    public float TooltipHoverDelay = 0.15f;
    public float TooltipFadeInDuration = 0.1f;
    public float TooltipMinWidth = 100f;
    public float TooltipMaxWidth = 350f;

    [Header("Health Bar")]
    public float HealthBarTrailDelay = 0.3f;
    public float HealthBarTrailMinDuration = 0.15f;
    /// <summary>
    /// The three-argument Color constructor leaves alpha at 1, so both trail colors are fully
    /// opaque.
    /// </summary>
    public Color HealthBarDamageTrailColor = new Color(1f, 0.6f, 0f);
    public Color HealthBarHealTrailColor = new Color(0.2f, 0.8f, 0.2f);

    [Header("Unit Animations")]
    public float EnemyDeathFadeDuration = 0.5f;
    public float UnitSpringDistance = 30f;
    public float UnitSpringDuration = 0.12f;
    public float ActionStaggerDelay = 0.1f;
    public float PostEnemyTurnPause = 0.2f;
    public float EnemyFleeDuration = 0.3f;
    public float EnemyRepositionDuration = 0.3f;

    [Header("Flash Animation")]
    public float FlashCardWhiteDuration = 0.15f;

    [Header("Artifact Animations")]
    public Vector3 ArtifactTriggerPunchScale = new Vector3(0.2f, 0.2f, 0f);
    public float ArtifactTriggerPunchDuration = 0.3f;

    [Header("Dissolve Animation")]
    public float CardDissolveDuration = 0.5f;

    [Header("Event")]
    public float EventImageCrossfadeDuration = 0.4f;
    public float EventTextCharsPerSecond = 40f;
    public float EventSentencePause = 0.4f;
    public float EventNewlinePause = 0.3f;
    public float EventChoiceFadeInDuration = 0.3f;
    public float EventChoiceStaggerDelay = 0.1f;
    public float DoubleClickThreshold = 0.3f;

    [Header("Scene Transitions")]
    public float SceneTransitionDuration = 0.4f;

    [Header("Card Animation")]
    public float CardMoveDuration = 0.3f;
    public float CardMoveStaggerDelay = 0.08f;
    public float CardPileScale = 0.3f;
    public int RestartMaxVisualCards = 8;
}
