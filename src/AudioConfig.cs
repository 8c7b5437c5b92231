/*
 * Stores the music clips, grouped arrays of sound-effect clips for units, cards and UI, and the
 * timing values for music transitions. All of it lives in a ScriptableObject asset created from
 * the Game/Configs menu, so it can be edited without code changes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AudioConfig", menuName = "Game/Configs/Audio Config")]
public class AudioConfig : ScriptableObject
{
    [Header("Music")]
    public AudioClip menuTheme;
    public AudioClip[] mapMusic;
    public AudioClip[] battleMusic;

    [Header("Unit SFX")]
    public AudioClip[] hitSFX;
    public AudioClip[] blockedSFX;
    public AudioClip[] healSFX;
    public AudioClip[] shieldSFX;
    public AudioClip[] deathSFX;
    public AudioClip[] fleeSFX;
    public AudioClip[] summonSFX;
    public AudioClip[] testamentSFX;
    public AudioClip[] buffSFX;
    public AudioClip[] debuffSFX;

    [Header("Card SFX")]
    public AudioClip[] drawSFX;
    public AudioClip[] discardSFX;
    public AudioClip[] shuffleSFX;

    [Header("UI SFX")]
    public AudioClip[] uiClickSFX;
    public AudioClip[] uiErrorSFX;

    [Header("Music Settings")]
    public float crossfadeDuration = 1.5f;
    public float eventLoopCrossfadeLeadTime = 2f;
    public float menuThemePause = 3f;
}
