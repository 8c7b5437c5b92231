/*
 * Drives battle animation by passing work to a card animator and a unit animator, and gates player
 * input with a counted lock. StartRecording publishes this instance through the static Active
 * property and starts recording for a caster. StopRecordingAndPlay, FastForward and KillAll each
 * clear Active before handing off, so Active is set only between a start and one of those calls.
 * The Record, Mark and Defer methods pass straight through to the unit animator.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimationManager : MonoBehaviour
{
    public static AnimationManager Active { get; set; }

    public static bool Headless;

    public CardAnimator cardAnimator;
    public UnitAnimator unitAnimator;
    public RectTransform animationLayer;
    public CanvasGroup battleInteractionGroup;
    [HideInInspector] public BattleManager battleManager;
    int lockCount;

    public AnimationConfig Config => SharedConfig.Instance.Animation;

    public void Initialize()
    {
        cardAnimator.Initialize(this);
        unitAnimator.Initialize(this);
    }

    public void StartRecording(RuntimeBattleUnit caster)
    {
        Active = this;
        unitAnimator.StartRecording(caster);
    }

    public void StopRecordingAndPlay(bool blocking, Action onComplete = null)
    {
        Active = null;
        unitAnimator.StopRecordingAndPlay(blocking, onComplete);
    }

    public void FastForward()
    {
        Active = null;
        cardAnimator.FastForward();
        unitAnimator.FastForward();
    }

    public void KillAll()
    {
        Active = null;
        cardAnimator.KillAll();
        unitAnimator.KillAll();
    }

    public void MarkBeat() => unitAnimator.MarkBeat();
    public void MarkBeatIfCurrentHasDamage() => unitAnimator.MarkBeatIfCurrentHasDamage();
    public void DeferVisual(Action action) => unitAnimator.DeferVisual(action);
    public void RecordEffect(BattleUnitView target, int amount, DamageNumberType type) =>
        unitAnimator.RecordEffect(target, amount, type);
    public void RecordStateSnapshot(BattleUnitView target) =>
        unitAnimator.RecordStateSnapshot(target);
    public void SetPendingEndBattle(Action endBattleAction) =>
        unitAnimator.SetPendingEndBattle(endBattleAction);

    /// <summary>
    /// LockInput and UnlockInput must be paired: each lock adds one to the count, and the group
    /// becomes interactable again only when the count is back to zero.
    /// </summary>
    public void LockInput()
    {
        lockCount++;
        battleInteractionGroup.interactable = false;
    }

    public void UnlockInput()
    {
        lockCount--;
        // Clamping at zero means an extra unlock cannot push the count negative, which would
        // otherwise let later locks leave input enabled.
        if (lockCount <= 0)
        {
            lockCount = 0;
            battleInteractionGroup.interactable = true;
        }
    }
}
