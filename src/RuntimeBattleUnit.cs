using DG.Tweening;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Unit state and every hook list live here; Initialize must run before any damage, heal or status
/// call, because until then the statuses list and trigger lists are unassigned.
/// </summary>
[RequireComponent(typeof(BattleUnitView))]
public class RuntimeBattleUnit : MonoBehaviour
{
    public BattleUnit template;

    [HideInInspector] public BattleUnitManager unitManager;

    [HideInInspector] public BattleUnitView view;
    public int currentBlood;
    public int maximumBlood;
    public int shield;
    public List<Status> statuses;

    // Card effect modifiers
    [HideInInspector] public bool immuneToDamage;
    [HideInInspector] public bool pierceShield;
    [HideInInspector] public bool undeniable;
    [HideInInspector] public bool unquenchable;

    /// <summary>
    /// When true, attacks are liquefied.
    /// </summary>
    [HideInInspector] public bool liquefyAttacks;

    [HideInInspector] public DamageSource lastDamageSource;
    public Enemy enemy;

    /// <summary>
    /// Fires whenever a unit modifier is added or removed.
    /// </summary>
    public Action onModifiersChanged;

    [HideInInspector] public AssocList<Action<UnitDyingTriggerArgs>> UnitDyingTrigger;
    [HideInInspector] public AssocList<Action<TurnStartingTriggerArgs>> TurnStartingTrigger;
    [HideInInspector] public AssocList<Action<TurnEndingTriggerArgs>> TurnEndingTrigger;
    [HideInInspector] public AssocList<Action<DealDamageTriggerArgs>> DealDamageTrigger;
    [HideInInspector] public AssocList<Action<TakeDamageTriggerArgs>> TakeDamageTrigger;
    [HideInInspector] public AssocList<Action<GainingShieldTriggerArgs>> GainingShieldTrigger;
    [HideInInspector] public AssocList<Action<LosingBloodTriggerArgs>> LosingBloodTrigger;
    [HideInInspector] public AssocList<Action<HealTriggerArgs>> HealTrigger;
    [HideInInspector] public AssocList<Action<PlayingCardTriggerArgs>> PlayingCardTrigger;
    [HideInInspector] public AssocList<Action<CardFinishedPlayingTriggerArgs>> CardFinishedPlayingTrigger;
    [HideInInspector] public AssocList<Action<ShieldBrokenTriggerArgs>> ShieldBrokenTrigger;
    [HideInInspector] public AssocList<Action<PerformingEnemyActionTriggerArgs>> PerformingEnemyActionTrigger;

    /// <summary>
    /// Fires on this unit (the attacker) after all aftereffects resolve.
    /// Carries both hpLost and blockAbsorbed so handlers can react to either.
    /// Use this to deal retaliatory damage back to the target.
    /// </summary>
    [HideInInspector] public AssocList<Action<TotalDamageAftereffectsTriggerArgs>> DamageResolvedTrigger;

    /// <summary>
    /// Fires on this unit (the defender) after all aftereffects resolve.
    /// Carries both hpLost and blockAbsorbed so handlers can react if they
    /// want to (e.g. a defender ability triggered by receiving an attack).
    /// </summary>
    [HideInInspector] public AssocList<Action<TotalDamageAftereffectsTriggerArgs>> ReceivedDamageTrigger;

    /// <summary>
    /// Fires on the unit gaining a status, carrying both the status and the unit acquiring it.
    /// </summary>
    [HideInInspector] public AssocList<Action<GainedStatusTriggerArgs>> GainedStatusTrigger;

    public void Awake()
    {
        view = GetComponent<BattleUnitView>();
    }

    /// <summary>
    /// Resets blood, shield, statuses and every trigger list, so calling it again drops all hooks
    /// registered earlier. The modifier lists are not touched here.
    /// </summary>
    public void Initialize()
    {
        (currentBlood, maximumBlood, shield) = (template.startingBlood, template.maximumBlood, template.startingShield);
        statuses = new();

        // The view is set up before starting statuses are applied below, because ApplyStatus may
        // create status views inside its containers.
        view.Initialize();

        UnitDyingTrigger = new();
        TurnStartingTrigger = new();
        TurnEndingTrigger = new();
        DealDamageTrigger = new();
        TakeDamageTrigger = new();
        GainingShieldTrigger = new();
        LosingBloodTrigger = new();
        HealTrigger = new();
        PlayingCardTrigger = new();
        CardFinishedPlayingTrigger = new();
        ShieldBrokenTrigger = new();
        PerformingEnemyActionTrigger = new();
        DamageResolvedTrigger = new();
        ReceivedDamageTrigger = new();
        GainedStatusTrigger = new();

        // Only enemies get an Enemy component and starting statuses. Starting statuses go on
        // before enemy.Initialize, so the enemy starts up with them already in place.
        if (template.isEnemy)
        {
            enemy = gameObject.AddComponent(typeof(Enemy)) as Enemy;
            enemy.unit = this;
            for (int i = 0; i < template.startingStatuses.Count; i++)
            {
                var starting = template.startingStatuses[i];
                ErrorContext.Log($"ApplyStartingStatus[{i}]: {(starting.status != null ? starting.status.guid : "NULL")} on {template.guid}");
                ApplyStatus(starting.status, starting.stacks);
            }
            enemy.Initialize();
        }
    }


    // ---- Modifier lists ----
    [HideInInspector] public List<DamageDealtUnitModifier> damageDealtModifiers = new();

    [HideInInspector] public List<DamageTakenUnitModifier> damageTakenModifiers = new();

    [HideInInspector] public List<ShieldGainedUnitModifier> shieldGainedModifiers = new();

    [HideInInspector] public List<HealDealtUnitModifier> healDealtModifiers = new();

    [HideInInspector] public List<DrawUnitModifier> drawModifiers = new();

    [HideInInspector] public List<WishUnitModifier> wishModifiers = new();

    [HideInInspector] public List<RepeatUnitModifier> repeatModifiers = new();

    /// <summary>
    /// A modifier with no source becomes its own source, so RemoveModifiersBySource(modifier) can
    /// remove it later. Types not listed in the switch are dropped, but onModifiersChanged still
    /// fires.
    /// </summary>
    public void AddModifier(AbstractUnitModifier modifier)
    {
        if (modifier.source == null)
        {
            modifier.source = modifier;
        }

        switch (modifier)
        {
            case DamageDealtUnitModifier d: damageDealtModifiers.Add(d); break;
            case DamageTakenUnitModifier t: damageTakenModifiers.Add(t); break;
            case ShieldGainedUnitModifier s: shieldGainedModifiers.Add(s); break;
            case HealDealtUnitModifier h: healDealtModifiers.Add(h); break;
            case DrawUnitModifier dr: drawModifiers.Add(dr); break;
            case WishUnitModifier w: wishModifiers.Add(w); break;
            case RepeatUnitModifier re: repeatModifiers.Add(re); break;
        }

        onModifiersChanged?.Invoke();
    }

    /// <summary>
    /// Matches by reference across all seven lists. The change event fires even when nothing was
    /// removed.
    /// </summary>
    public void RemoveModifiersBySource(object source)
    {
        damageDealtModifiers.RemoveAll(m => m.source == source);
        damageTakenModifiers.RemoveAll(m => m.source == source);
        shieldGainedModifiers.RemoveAll(m => m.source == source);
        healDealtModifiers.RemoveAll(m => m.source == source);
        drawModifiers.RemoveAll(m => m.source == source);
        wishModifiers.RemoveAll(m => m.source == source);
        repeatModifiers.RemoveAll(m => m.source == source);

        onModifiersChanged?.Invoke();
    }


    // ---- Blood / Shield ----
    public void ModifyBlood(int amount)
    {
        // Once blood is at zero or below, further losses are ignored; healing still goes through.
        if (currentBlood <= 0 && amount < 0)
            return;

        // Zero also takes this branch, so a zero change still fires LosingBlood hooks with amount
        // 0. Handlers may rewrite args.amount; the result is negated back, so -5 that a hook cuts
        // to 3 applies as -3.
        if (amount <= 0)
        {
            RunData runContext = unitManager.battleManager.runData;
            var args = new LosingBloodTriggerArgs(this, -amount, runContext);
            UnitTriggers.Inject(LosingBloodTrigger, args);
            runContext.triggers.Fire(args);

            amount = -args.amount;
        }

        // Healing is capped at maximumBlood, but there is no floor here, so currentBlood can drop
        // below zero.
        currentBlood = Mathf.Min(currentBlood + amount, maximumBlood);
        view.UpdateBloodBar();
        SyncBloodToRunData();

        if (currentBlood <= 0)
        {
            UnitTriggers.CheckDeath(this);
        }
    }

    /// <summary>
    /// Modifies maximum blood. If value is positive, the same amount of current blood is also gained.
    /// </summary>
    public void ModifyMaxBlood(int value)
    {
        maximumBlood += value;
        if (value > 0)
            currentBlood += value;
        // Positive growth raises current blood too, e.g. 30/40 with +5 gives 35/45. Negative
        // growth only clamps, e.g. 40/40 with -5 gives 35/35.
        currentBlood = Mathf.Min(currentBlood, maximumBlood);
        view.UpdateBloodBar();
        SyncBloodToRunData();
    }

    /// <summary>
    /// Writes current blood and max blood back to RunData so battle-end persistence works.
    /// Only syncs for the player character (not enemies).
    /// </summary>
    private void SyncBloodToRunData()
    {
        if (template.isEnemy)
            return;

        RunData runData = unitManager.battleManager.runData;
        // Run data never stores negative blood, even though currentBlood on the unit can go below
        // zero.
        runData.currentBlood = Mathf.Max(0, currentBlood);
        runData.maximumBlood = maximumBlood;
    }

    public void GainShield(int amount)
    {
        // Modifiers are clamped at zero before hooks see the amount, and the amount is clamped
        // again after hooks. So shield only ever goes up here, and the gain number is shown only
        // for a positive gain.
        amount = Mathf.Max(0, UnitModifierCalculator.CalculateShieldGained(amount, this));

        var args = new GainingShieldTriggerArgs(amount);
        UnitTriggers.Inject(GainingShieldTrigger, args);
        unitManager.battleManager.runData.triggers.Fire(args);

        amount = Mathf.Max(0, args.amount);
        if (amount > 0)
            view.ShowDamageEffect(amount, DamageNumberType.ShieldGain);

        shield += amount;
        view.UpdateShield();
    }

    public void ReduceShield(int amount)
    {
        shield = Mathf.Max(0, shield - amount);
        view.UpdateShield();
    }

    public void LoseShield()
    {
        shield = 0;
        view.UpdateShield();
    }

    /// <summary>
    /// Sets shield to exactly <paramref name="retain"/> (clamped at ≥0). Used by effects
    /// that reduce shield but don't wipe it entirely.
    /// </summary>
    public void LoseShield(int retain)
    {
        shield = Mathf.Max(0, retain);
        view.UpdateShield();
    }

    public void TakeDamage(RuntimeBattleUnit attacker, int amount, bool attacking)
    {
        RunData runData = unitManager.battleManager.runData;

        // TakeDamage hooks fire only for direct attacks, and their args are not read back, so the
        // amount is unchanged here.
        if (attacking)
        {
            var args = new TakeDamageTriggerArgs(attacker, amount);
            UnitTriggers.Inject(TakeDamageTrigger, args);
            runData.triggers.Fire(args);
        }

        // Immunity or a non-positive amount shows a nullified number and continues with 0. The
        // aftereffect triggers below still fire with zero values.
        if (immuneToDamage || amount <= 0)
        {
            view.ShowDamageEffect(0, DamageNumberType.Nullified);
            amount = 0;
        }

        // Piercing skips the shield entirely, so blockAbsorbed stays 0 and the full amount goes to
        // blood.
        bool piercesThrough = attacking && attacker != null && (attacker.pierceShield || attacker.undeniable);

        int blockAbsorbed     = 0;
        int hpLost            = amount;

        if (!piercesThrough)
        {
            int oldShield = shield;
            shield = Mathf.Max(0, shield - amount);
            view.UpdateShield();
            // Example: shield 4, amount 10 gives blockAbsorbed 4 and hpLost 6. With shield 12, it
            // gives blockAbsorbed 10, hpLost 0 and leaves shield 2.
            blockAbsorbed = oldShield - shield;
            hpLost = amount - blockAbsorbed;
        }

        bool causedDeath = false;

        if (hpLost > 0)
        {
            var loseBloodArgs = new LosingBloodTriggerArgs(this, hpLost, runData);
            UnitTriggers.Inject(LosingBloodTrigger, loseBloodArgs);
            runData.triggers.Fire(loseBloodArgs);

            // Hooks may change the loss; it is clamped to 0..maximumBlood before it is applied,
            // and current blood never drops below 0 on this path.
            hpLost = Mathf.Clamp(loseBloodArgs.amount, 0, maximumBlood);
            bool wasAlive = currentBlood > 0;
            currentBlood = Mathf.Clamp(currentBlood - hpLost, 0, maximumBlood);
            view.UpdateBloodBar();
            SyncBloodToRunData();
            // The number shown is the combined total of shield and blood lost.
            view.ShowDamageEffect(blockAbsorbed + hpLost, DamageNumberType.Blood);
            // Only the hit that takes the last blood causes the death; a unit already at 0 does not
            // die again.
            causedDeath = wasAlive && currentBlood == 0;
        }
        else if (blockAbsorbed > 0)
        {
            view.ShowDamageEffect(blockAbsorbed, DamageNumberType.Shield);
        }
        else
        {
            hpLost = 0;
        }

        var totalArgs = new TotalDamageAftereffectsTriggerArgs(attacker, hpLost, blockAbsorbed, this);

        // Fire on the run's triggers first, then on the attacker and on this unit.
        runData.triggers.Fire(totalArgs);

        if (attacker != null)
            UnitTriggers.Inject(attacker.DamageResolvedTrigger, totalArgs);

        UnitTriggers.Inject(ReceivedDamageTrigger, totalArgs);

        // Fires only when this hit took the last point of shield. A unit that already had zero
        // shield does not fire it.
        if (blockAbsorbed > 0 && shield == 0)
            UnitTriggers.Inject(ShieldBrokenTrigger, new ShieldBrokenTriggerArgs());

        // Destruction comes last, so every aftereffect hook above still sees the unit alive.
        if (causedDeath)
        {
            unitManager.DestroyUnit(this);
        }
    }

    /// <param name="attacking">
    /// Only true when this unit is directly attacking. Other damage passes false so
    /// modifiers are not applied.
    /// </param>
    public void DealDamage(RuntimeBattleUnit target, int amount, bool attacking)
    {
        // Damage modifiers and DealDamage hooks apply only to attacks. The hook args are not read
        // back, so the amount is whatever the modifiers produced.
        if (attacking)
        {
            amount = UnitModifierCalculator.CalculateDamageDealt(amount, this, target);

            var args = new DealDamageTriggerArgs(target, amount);
            UnitTriggers.Inject(DealDamageTrigger, args);
            unitManager.battleManager.runData.triggers.Fire(args);
        }


        if (amount <= 0)
        {
            amount = 0;
        }

        target.TakeDamage(this, amount, attacking);


    }

    /// <summary>
    /// Non-positive input is ignored before modifiers. The hook args are not read back, so only the
    /// modifier result decides the heal. The second check drops heals that modifiers cut to zero or
    /// less.
    /// </summary>
    public void Heal(RuntimeBattleUnit target, int amount)
    {
        if (amount <= 0)
            return;

        amount = UnitModifierCalculator.CalculateHealDealt(amount, this);

        var args = new HealTriggerArgs(amount);
        UnitTriggers.Inject(HealTrigger, args);
        unitManager.battleManager.runData.triggers.Fire(args);

        if (amount <= 0)
            return;

        target.ModifyBlood(amount);
        target.view.ShowDamageEffect(amount, DamageNumberType.Heal);
     }

    // ---- Status System ----
    public void ApplyStatus(Status statusTemplate, int stacks)
    {
        ErrorContext.Log($"ApplyStatus: {(statusTemplate != null ? statusTemplate.guid : "NULL")} x{stacks} on {template.guid}");
        // One instance per status guid. Testament statuses never stack again, yet repeat
        // applications still fire the gained trigger.
        var existing = statuses.FirstOrDefault(s => s.guid == statusTemplate.guid);

        if (existing != null)
        {
            if (statusTemplate.Type != StatusType.Testament)
            {
                existing.Stacks += stacks;

                if (!AnimationManager.Headless)
                {
                    if (AnimationManager.Active != null)
                    {
                        StatusType snd = statusTemplate.Type;
                        // While an animation sequence is active, view and sound updates are queued
                        // so they play in order. In headless mode no visuals run, but the game
                        // logic is the same.
                        AnimationManager.Active.DeferVisual(() => existing.UpdateView());
                        AnimationManager.Active.DeferVisual(() => (AudioManager.Instance)?.PlayStatusSFX(snd));
                    }
                    else
                        existing.UpdateView();
                }

                OnStatusChanged();
            }

            FireGainedStatusTrigger(statusTemplate);
            return;
        }

        // Each unit gets its own copy of the template, so stacks and behaviour state are never
        // shared between units.
        var newStatus = GameObject.Instantiate(statusTemplate);
        newStatus.Stacks = stacks;

        statuses.Add(newStatus);

        var parent = newStatus.Type == StatusType.Testament ? view.testamentContainer.transform : view.statusContainer.transform;

        if (!AnimationManager.Headless)
        {
            if (AnimationManager.Active != null)
            {
                StatusType snd = newStatus.Type;
                AnimationManager.Active.DeferVisual(() => newStatus.CreateView(parent));
                AnimationManager.Active.DeferVisual(() => (AudioManager.Instance)?.PlayStatusSFX(snd));
            }
            else
                newStatus.CreateView(parent);
        }

        // The behaviour needs its managers assigned before Attach, which may use them.
        HardcodedStatus handler = newStatus.HardcodedBehaviour;
        handler.unitManager = unitManager;
        handler.cardManager = unitManager.battleManager.cardManager;
        handler.Attach(this);

        OnStatusChanged();

        FireGainedStatusTrigger(statusTemplate);
    }

    /// <summary>
    /// Routes the GainedStatus trigger to this unit (the recipient) and to the run's triggers.
    /// </summary>
    private void FireGainedStatusTrigger(Status status)
    {
        var args = new GainedStatusTriggerArgs(this, status);
        UnitTriggers.Inject(GainedStatusTrigger, args);
        unitManager.battleManager.runData.triggers.Fire(args);
    }

    /// <summary>
    /// Removes <paramref name="stacksToRemove"/> stacks from <paramref name="status"/>.
    /// Pass a negative value to wipe the whole status at once. Returns the number of stacks
    /// actually removed.
    /// </summary>
    public int ReduceStatus(Status status, int stacksToRemove)
    {
        int removed;
        // A negative count, or a count at least as large as the current stacks, removes the status
        // completely. In both cases the number returned is the stacks it had.
        if (stacksToRemove < 0 || status.Stacks <= stacksToRemove)
        {
            // Wipe everything the status had.
            removed = status.Stacks;
            status.Stacks = 0;
            RemoveStatus(status);
        }
        else
        {
            removed = stacksToRemove;
            status.Stacks -= stacksToRemove;
            if (!AnimationManager.Headless)
            {
                if (AnimationManager.Active != null)
                    AnimationManager.Active.DeferVisual(() => status.UpdateView());
                else
                    status.UpdateView();
            }
            OnStatusChanged();
        }

        return removed;
    }

    /// <summary>
    /// Finds the first status whose <c>Name</c> matches (case-sensitive). Returns null if
    /// nothing matches or the input is null/empty.
    /// </summary>
    public Status FindStatusByName(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        return statuses.FirstOrDefault(s => (string)s.Name == name);
    }

    /// <summary>
    /// Removes <paramref name="stacksToRemove"/> stacks from a status that matches
    /// <paramref name="statusName"/>. Negative value drops the whole status. Zero match is
    /// a no-op (safe to call from handlers that don't know whether the status is present).
    /// </summary>
    public int ReduceStatus(string statusName, int stacksToRemove = -1)
    {
        Status match = FindStatusByName(statusName);
        if (match == null) return 0;
        return ReduceStatus(match, stacksToRemove);
    }

    /// <summary>
    /// Removes <paramref name="stacksToRemove"/> stacks from every status whose <c>Type</c> matches
    /// the given type. A negative <paramref name="stacksToRemove"/> value (default) strips each matched
    /// status completely.
    ///
    /// <paramref name="maxStatusesToAffect"/> controls how many matching statuses are affected per call,
    /// selected at random:
    ///   -1 (default) → all matching statuses
    ///    N           → up to N, chosen randomly among matches
    ///
    /// Common patterns:
    ///   ReduceStatus(StatusType.Combat)                    → wipe every Combat status entirely
    ///   ReduceStatus(StatusType.Combat, 1)                → remove 1 stack from every Combat status
    ///   ReduceStatus(StatusType.Combat, 1, 1)             → remove 1 stack from one random Combat status
    ///   ReduceStatus(StatusType.Combat, -1, 1)            → wipe one random Combat status entirely
    ///   ReduceStatus(StatusType.Combat, 2, 3)             → remove 2 stacks from up to 3 random Combat statuses
    /// </summary>
    public int ReduceStatus(StatusType statusType, int stacksToRemove = -1, int maxStatusesToAffect = -1)
    {
        // Shuffled with the battle RNG, so which statuses are chosen stays reproducible from that
        // generator. Zero or a negative max affects every match.
        IOrderedEnumerable<Status> shuffled = statuses.Where(s => s.Type == statusType)
                                                      .OrderBy(_ => RNGManager.Instance.Battle.Next());

        List<Status> target = (maxStatusesToAffect <= 0 ? shuffled : shuffled.Take(maxStatusesToAffect)).ToList();

        int removed = 0;
        // Targets are copied to a list first, because ReduceStatus can remove entries from
        // statuses while iterating.
        for (int i = target.Count - 1; i >= 0; i--)
            removed += ReduceStatus(target[i], stacksToRemove);

        return removed;
    }

    public void RemoveStatus(string statusName)
    {
        Status status = FindStatusByName(statusName);
        if (status == null)
            return;

        RemoveStatus(status);
    }

    public void RemoveStatus(Status status)
    {
        if (!AnimationManager.Headless)
        {
            if (AnimationManager.Active != null)
                AnimationManager.Active.DeferVisual(() => status.DestroyView());
            else
                status.DestroyView();
        }
        // Detach runs right away, even while the view destruction is still deferred.
        status.HardcodedBehaviour.Detach(this);
        statuses.Remove(status);
        OnStatusChanged();
    }

    private void OnStatusChanged()
    {
        // Any status change can alter enemy intents, so every enemy intention is refreshed.
        unitManager.RefreshAllEnemyIntentions();
    }
}
