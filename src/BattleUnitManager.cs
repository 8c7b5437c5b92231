/*
 * Tracks a battle's single player unit and up to three enemy units, and handles spawning, fleeing
 * and death. Each removal from the enemy list marks every card dirty. When the list empties, the
 * end-battle trigger fires and the battle ends in victory, while a player death ends it in defeat.
 * In headless mode, or with no active animation manager, EndBattle is called at once. Otherwise it
 * is handed to AnimationManager.Active through SetPendingEndBattle. Resolve builds an execution
 * context and runs an action list against it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class BattleUnitManager : MonoBehaviour {
    public Transform playerHolder;
    public Transform enemiesHolder;

    [HideInInspector] public BattleManager battleManager;
    public RuntimeBattleUnit player;
    public List<RuntimeBattleUnit> enemies;

    [HideInInspector] public AssocList<Action<EndBattleTriggerArgs>> EndBattleTrigger;

    /// <summary>
    /// The player always comes first, followed by the enemies in list order. A null player is
    /// yielded as a null entry. The enemy list is read lazily when the result is enumerated.
    /// </summary>
    public IEnumerable<RuntimeBattleUnit> AllUnits() => new List<RuntimeBattleUnit> { player }.Concat(enemies);

    public void RefreshAllEnemyIntentions() {
        foreach (var enemy in enemies)
            enemy.enemy.RefreshIntention();
    }

    public void Resolve(
        RuntimeBattleUnit caster,
        List<AbstractAction> actions,
        TargetingSlots slots,
        CalculatorSlots calculators = null,
        Action<ActionExecutionContext> configureContext = null,
        RuntimeCard playedCard = null
    ) {
        var resolutionActionContext = ActionExecutionContext.Create(caster, battleManager, slots, calculators, playedCard);
        // Runs after the context is created but before any action executes, so changes it makes
        // are visible to every action.
        configureContext?.Invoke(resolutionActionContext);
        actions.Execute(resolutionActionContext);
    }

    public RuntimeBattleUnit SpawnUnit(BattleUnit config) {
        ErrorContext.Log($"SpawnUnit: {config.guid}");
        Transform parent = config.isEnemy ? enemiesHolder : playerHolder;
        GameObject go = Instantiate(PrefabRegistry.Instance.battleUnit, parent);
        RuntimeBattleUnit unit = go.GetComponent<RuntimeBattleUnit>();

        unit.template = config;
        unit.name = config.unitName;
        unit.unitManager = this;
        unit.view.targetingHandler.targeting = battleManager.targeting;

        if (config.isEnemy) {
            // Allows at most three enemies, so a fourth spawn throws. The unit has already been
            // instantiated when the exception is raised.
            if (enemies.Count >= 3) throw new InvalidOperationException($"Tried to spawn too many enemies: {unit.template.unitName}");

            // Writes startingBlood onto the config object itself rather than the runtime unit,
            // before Initialize runs.
            unit.template.startingBlood = unit.template.maximumBlood;
            enemies.Add(unit);
            CombatLog.Instance.RegisterEnemy(unit);
            if (CombatLog.Instance.IsActive)
                CombatLog.Instance.LogUnitSpawned(unit);

            // Mark all cards dirty — enemy set changed
            battleManager.cardManager.MarkAllCardsDirty();
        }
        else {
            if (player != null) throw new InvalidOperationException($"Tried to spawn a second player: {unit.template.unitName}");
            player = unit;
        }

        // Called only after the template, name, manager, targeting and list membership are all
        // assigned.
        unit.Initialize();

        return unit;
    }

    public void RemoveUnit(RuntimeBattleUnit unit) {
        CombatLog.Instance.LogUnitFled(unit);

        // Removal happens immediately, even when the flee visual is deferred, so the empty-list
        // check below sees the new count.
        enemies.Remove(unit);
        battleManager.cardManager.MarkAllCardsDirty();

        if (AnimationManager.Headless) {
            // Headless: no animation, no deferred visual — just check win condition and move on.
            if (enemies.Count == 0) {
                // The trigger is injected before EndBattle, so its listeners run before the battle
                // is ended.
                UnitTriggers.Inject(EndBattleTrigger, new EndBattleTriggerArgs());
                battleManager.EndBattle(victory: true);
            }
            return;
        }

        float fleeDuration = SharedConfig.Instance.Animation.EnemyFleeDuration;
        if (AnimationManager.Active != null) {
            // The lambda captures unit and fleeDuration, so the deferred animation uses the values
            // read here.
            AnimationManager.Active.DeferVisual(() => unit.view.PlayFleeAnimation(fleeDuration));
            if (enemies.Count == 0) {
                UnitTriggers.Inject(EndBattleTrigger, new EndBattleTriggerArgs());
                AnimationManager.Active.SetPendingEndBattle(() => battleManager.EndBattle(victory: true));
            }
        }
        else {
            unit.view.PlayFleeAnimation(fleeDuration);
            if (enemies.Count == 0) {
                UnitTriggers.Inject(EndBattleTrigger, new EndBattleTriggerArgs());
                battleManager.EndBattle(victory: true);
            }
        }
    }

    public void DestroyUnit(RuntimeBattleUnit unit) {
        if (!unit.template.isEnemy) {
            // Only a player death records its cause on the run data, and this happens before any
            // dying trigger fires.
            battleManager.runData.causeOfDeath = unit.lastDamageSource.category.ToString();
            battleManager.runData.killerDetail = unit.lastDamageSource.detail;
        }

        CombatLog.Instance.LogUnitDeath(unit);
        // Dying hooks run on the unit's own trigger list first and then on the run-wide triggers.
        // Both happen before the unit leaves the list or the battle ends.
        UnitTriggers.Inject(unit.UnitDyingTrigger, new UnitDyingTriggerArgs(unit));
        battleManager.runData.triggers.Fire(new UnitDyingTriggerArgs(unit));

        if (AnimationManager.Headless) {
            // Headless: skip all animation, apply state immediately.
            if (!unit.template.isEnemy) {
                UnitTriggers.Inject(EndBattleTrigger, new EndBattleTriggerArgs());
                battleManager.EndBattle(victory: false);
            }
            else {
                enemies.Remove(unit);
                battleManager.cardManager.MarkAllCardsDirty();
                if (enemies.Count == 0) {
                    UnitTriggers.Inject(EndBattleTrigger, new EndBattleTriggerArgs());
                    battleManager.EndBattle(victory: true);
                }
            }
            return;
        }

        // Evaluated once so that both branches below choose the same path: a pending end through
        // the animation manager, or an immediate EndBattle.
        bool isDeferred = AnimationManager.Active != null;
        if (!unit.template.isEnemy) {
            // A dying player is not removed from anything and player stays assigned, unlike an
            // enemy, which is taken out of the list below.
            UnitTriggers.Inject(EndBattleTrigger, new EndBattleTriggerArgs());
            if (isDeferred)
                AnimationManager.Active.SetPendingEndBattle(() => battleManager.EndBattle(victory: false));
            else
                battleManager.EndBattle(victory: false);
        }
        else {
            enemies.Remove(unit);
            battleManager.cardManager.MarkAllCardsDirty();

            if (enemies.Count == 0) {
                UnitTriggers.Inject(EndBattleTrigger, new EndBattleTriggerArgs());
                if (isDeferred)
                    AnimationManager.Active.SetPendingEndBattle(() => battleManager.EndBattle(victory: true));
                else
                    battleManager.EndBattle(victory: true);
            }
        }
    }
}
