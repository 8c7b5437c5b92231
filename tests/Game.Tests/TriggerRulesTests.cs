/*
 * Checks UnitTriggers.Inject over AssocList handlers. Handlers run in the order they were added. A
 * handler removed during a call does not run, even within that call. A death check raised inside a
 * nested Inject waits until the outermost Inject ends and is then checked again against the unit's
 * blood at that time.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Rules of UnitTriggers.Inject over an AssocList of handlers.
/// </summary>
public class TriggerRulesTests
{
    [Fact]
    public void HandlersFireInOrderAndRemovedOnesStop()
    {
        TestGame.Reset();
        var log = new List<string>();
        var handlers = new AssocList<Action<int>>();
        int first = 0, second = 0;
        first = handlers.Add(n => { log.Add("a" + n); handlers.Remove(first); handlers.Remove(second); });
        second = handlers.Add(n => log.Add("b" + n));
        handlers.Add(n => log.Add("c" + n));

        UnitTriggers.Inject(handlers, 1);
        UnitTriggers.Inject(handlers, 2);

        // Handler a removes itself and b during the first call, so that call logs a1 then c1 and
        // the second logs only c2.
        Assert.Equal(new[] { "a1", "c1", "c2" }, log);
    }

    [Fact]
    public void DeathInNestedInjectWaitsForOutermostAndIsRechecked()
    {
        TestGame.Reset();
        UnitTriggers.Reset();
        // No unit manager: destroying this unit throws, which shows when the destroy happens.
        var unit = new RuntimeBattleUnit();
        var log = new List<int>();
        var inner = new AssocList<Action<int>>();
        inner.Add(_ => UnitTriggers.CheckDeath(unit));
        var outer = new AssocList<Action<int>>();
        outer.Add(n => UnitTriggers.Inject(inner, n));
        outer.Add(n => { log.Add(n); unit.currentBlood = n; });

        UnitTriggers.Inject(outer, 5);
        // With blood 5 the check finds the unit alive. With blood 0 the destroy throws only after
        // the outer handler has logged 0 and set the blood.
        Assert.Throws<NullReferenceException>(() => UnitTriggers.Inject(outer, 0));

        Assert.Equal(new[] { 5, 0 }, log);
    }
}
