/*
 * Records a unit's action as a list of beats, each holding damage or heal numbers, deferred visual
 * callbacks and snapshots of units' blood and shield, then replays them as one DOTween sequence.
 * Between StartRecording and StopRecordingAndPlay, callers open beats with MarkBeat and fill the
 * latest one. Playback springs the caster's sprite sideways, plays a beat, snaps the sprite back
 * and repeats, easing back after the last beat. FastForward plays whatever is left at once and
 * KillAll drops it. When a pending end-battle action is set, it runs instead of the completion
 * callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One playback step. stateSnapshots keeps one (blood, shield) pair per view, so a later record for
/// the same view in the same beat overwrites the earlier one.
/// </summary>
class BeatData
{
    public List<BufferedEffect> damages = new();
    public List<Action> deferredVisuals = new();
    public Dictionary<BattleUnitView, (int, int)> stateSnapshots = new();
    public void Clear() { damages.Clear(); deferredVisuals.Clear(); stateSnapshots.Clear(); }
}

public class UnitAnimator : MonoBehaviour
{
    private AnimationManager animationManager;
    private RuntimeBattleUnit caster;
    /// <summary>
    /// beats is the recording in progress, and playingBeats is the recording now being played, with
    /// beatsPlayed counting how many of its beats have already fired.
    /// </summary>
    private List<BeatData> beats = new();
    private Sequence activeSequence;
    private int beatsPlayed;
    private List<BeatData> playingBeats;
    /// <summary>
    /// When set, runs in place of onComplete once playback ends, and is cleared whenever it runs.
    /// </summary>
    private Action pendingEndBattle;

    private AnimationConfig config => animationManager.Config;

    public void Initialize(AnimationManager manager)
    {
        animationManager = manager;
    }

    /// <summary>
    /// Starts a fresh recording without stopping a sequence that is already playing.
    /// </summary>
    public void StartRecording(RuntimeBattleUnit caster)
    {
        this.caster = caster;
        beats.Clear();
        pendingEndBattle = null;
    }

    public void MarkBeat()
    {
        beats.Add(new BeatData());
    }

    /// <summary>
    /// Opens a new beat only when the current one already has damage, so an empty or visual-only
    /// beat is reused.
    /// </summary>
    public void MarkBeatIfCurrentHasDamage()
    {
        if (beats.Count > 0 && beats[^1].damages.Count > 0) MarkBeat();
    }

    /// <summary>
    /// Creates a first beat if none exists. Each effect also snapshots the target's blood and
    /// shield as they stand at record time, and the bars animate to those values when the beat
    /// plays.
    /// </summary>
    public void RecordEffect(BattleUnitView target, int amount, DamageNumberType type)
    {
        if (beats.Count == 0) MarkBeat();
        beats[^1].damages.Add(new BufferedEffect {
            target = target, amount = amount, type = type
        });
        RecordStateSnapshot(target);
    }

    public void RecordStateSnapshot(BattleUnitView target)
    {
        if (beats.Count == 0) MarkBeat();
        beats[^1].stateSnapshots[target] = (target.unit.currentBlood, target.unit.shield);
    }

    public void DeferVisual(Action action)
    {
        if (beats.Count == 0) MarkBeat();
        beats[^1].deferredVisuals.Add(action);
    }

    public void SetPendingEndBattle(Action endBattleAction)
    {
        pendingEndBattle = endBattleAction;
    }

    public void StopRecordingAndPlay(bool blocking, Action onComplete = null)
    {
        // With no beats there is nothing to animate, so the pending end-battle action, or else
        // onComplete, runs at once.
        if (beats.Count == 0)
        {
            var pending = pendingEndBattle;
            pendingEndBattle = null;
            if (pending != null) pending();
            else onComplete?.Invoke();
            return;
        }

        var casterView = caster.view;
        float springAmount = config.UnitSpringDistance;
        float springDuration = config.UnitSpringDuration;
        float staggerDelay = config.ActionStaggerDelay;
        float postPause = config.PostEnemyTurnPause;

        // Enemies spring left and all other units right; for example, a spring distance of 20 from
        // rest x 100 gives a target x of 80 for an enemy.
        float springOffsetX = caster.template.isEnemy ? -springAmount : springAmount;
        var spriteRect = casterView.unitSprite.rectTransform;

        float originalX = casterView.SpriteRestPosition.x;
        float targetX = originalX + springOffsetX;
        
        playingBeats = new List<BeatData>();
        foreach (var beat in beats)
        {
            // Beats with nothing recorded are dropped, so they cost no spring or delay.
            if (beat.damages.Count > 0 || beat.deferredVisuals.Count > 0 || beat.stateSnapshots.Count > 0)
                playingBeats.Add(beat);
        }
        beatsPlayed = 0;
        // Clearing beats lets a new recording start while this one plays.
        beats.Clear();
        
        if (playingBeats.Count == 0)
        {
            var pending = pendingEndBattle;
            pendingEndBattle = null;
            if (pending != null) pending();
            else onComplete?.Invoke();
            return;
        }
        
        var fullSequence = DOTween.Sequence();
        // The callbacks keep this recording's beats, which a later recording replaces in
        // playingBeats.
        List<BeatData> sequenceBeats = playingBeats;
        // For each beat: spring out, fire the beat, then either snap back and wait the stagger
        // delay, or, for the last beat, ease back and pause if blocking.
        for (int i = 0; i < playingBeats.Count; i++)
        {
            bool isLastBeat = i == playingBeats.Count - 1;
            int beatIndex = i;

            fullSequence.Append(spriteRect.DOAnchorPosX(targetX, springDuration)
                .SetEase(Ease.OutCubic));
            fullSequence.AppendCallback(() => {
                PlayBeat(sequenceBeats[beatIndex]);
                // beatsPlayed lets FastForward resume from the first beat that has not fired yet.
                beatsPlayed = beatIndex + 1;
            });

            if (!isLastBeat)
            {
                fullSequence.AppendCallback(() => {
                    // Guarded because the caster's view may be destroyed while the sequence runs.
                    if (casterView != null)
                        spriteRect.anchoredPosition = casterView.SpriteRestPosition;
                });
                fullSequence.AppendInterval(staggerDelay);
            }
            else
            {
                fullSequence.Append(spriteRect.DOAnchorPosX(originalX, springDuration)
                    .SetEase(Ease.InOutCubic));
                if (blocking)
                    fullSequence.AppendInterval(postPause);
            }
        }

        // Blocking playback locks input until OnKill unlocks it.
        if (blocking) animationManager.LockInput();
        activeSequence = fullSequence;

        // SetLink kills the sequence when the caster's GameObject is destroyed, which still runs
        // the OnKill cleanup below.
        fullSequence.SetLink(casterView.gameObject);
        // OnKill runs both when the sequence finishes, because DOTween kills finished tweens by
        // default, and when it is killed early, so the cleanup and the completion callback live
        // here.
        fullSequence.OnKill(() => {
            // A later recording's sequence and beats are left to it.
            if (activeSequence == fullSequence)
            {
                activeSequence = null;
                playingBeats = null;
            }
            if (casterView != null)
                casterView.KillSpring();
            if (blocking) animationManager.UnlockInput();
            // pendingEndBattle is read at kill time, so one set after playback started still
            // replaces onComplete.
            var pending = pendingEndBattle;
            pendingEndBattle = null;
            if (pending != null) pending();
            else onComplete?.Invoke();
        });
    }

    /// <summary>
    /// Plays the unplayed recorded beats, then the playing sequence's beats from beatsPlayed on.
    /// The sequence is killed before the pending action is read below, so when a sequence is active
    /// its OnKill runs that action, or onComplete, and the read here finds null.
    /// </summary>
    public void FastForward()
    {
        foreach (var beat in beats)
            PlayBeat(beat);
        beats.Clear();

        if (playingBeats != null)
        {
            for (int i = beatsPlayed; i < playingBeats.Count; i++)
                PlayBeat(playingBeats[i]);
            playingBeats = null;
        }

        if (activeSequence != null && activeSequence.IsActive())
        {
            activeSequence.Kill();
            activeSequence = null;
        }

        if (caster != null && caster.view != null)
            caster.view.KillSpring();

        var pending = pendingEndBattle;
        pendingEndBattle = null;
        pending?.Invoke();
    }

    /// <summary>
    /// Drops everything without playing it. The Kill still fires OnKill, which runs onComplete,
    /// since pendingEndBattle has already been cleared.
    /// </summary>
    public void KillAll()
    {
        beats.Clear();
        playingBeats = null;
        pendingEndBattle = null;
        if (activeSequence != null && activeSequence.IsActive())
        {
            activeSequence.Kill();
            activeSequence = null;
        }
    }

    /// <summary>
    /// Each sound type plays at most once per beat, however many targets share it; for example,
    /// three blood hits give one hit sound. Numbers and effects come first, then the deferred
    /// visuals, then the bars animate to the snapshot values.
    /// </summary>
    static void PlayBeat(BeatData beat)
    {
        bool soundedHit = false, soundedBlocked = false, soundedHeal = false, soundedShield = false;
        foreach (var dmg in beat.damages)
        {
            // Views destroyed since recording are skipped here and in the snapshot loop.
            if (dmg.target == null) continue;
            dmg.target.ShowDamageNumber(dmg.amount, dmg.type);
            dmg.target.PlayDamageEffect(dmg.type);
            if (AudioManager.Instance != null)
            {
                switch (dmg.type)
                {
                    case DamageNumberType.Blood:
                        if (!soundedHit) { AudioManager.Instance.PlayUnitHitSFX(); soundedHit = true; }
                        break;
                    case DamageNumberType.Shield:
                    case DamageNumberType.Nullified:
                        if (!soundedBlocked) { AudioManager.Instance.PlayBlockedDamageSFX(); soundedBlocked = true; }
                        break;
                    case DamageNumberType.Heal:
                        if (!soundedHeal) { AudioManager.Instance.PlayUnitHealSFX(); soundedHeal = true; }
                        break;
                    case DamageNumberType.ShieldGain:
                        if (!soundedShield) { AudioManager.Instance.PlayUnitShieldSFX(); soundedShield = true; }
                        break;
                }
            }
        }
        foreach (var visual in beat.deferredVisuals)
            visual();
        foreach (var (view, state) in beat.stateSnapshots)
        {
            if (view == null) continue;
            view.AnimateBloodTo(state.Item1);
            view.UpdateShieldTo(state.Item2);
        }
    }
}
