using System;
using System.Collections.Generic;

public static class UnitTriggers {
    // Counts nested `Inject` calls. Deferred death checks are flushed only
    // when the outermost call unwinds.
    static int injectDepth = 0;
    static readonly List<RuntimeBattleUnit> pendingDeaths = new();

    public static void Inject<T>(AssocList<Action<T>> alist, T args) {
        // Depth is raised before handlers run, so CheckDeath calls made inside them are deferred.
        injectDepth++;
        try {
            foreach (var action in alist) {
                action(args);
            }
            // Purge runs only when every handler returned; if one throws, marked entries stay
            // until a later Inject.
            alist.Purge();
        } finally {
            // Runs even when a handler throws, so the depth cannot stay above zero.
            injectDepth--;
            if (injectDepth == 0) {
                FlushPendingDeaths();
            }
        }
    }

    public static void CheckDeath(RuntimeBattleUnit unit) {
        if (injectDepth > 0) {
            // Called from inside a trigger cascade — defer until the outer
            // `Inject` finishes, otherwise the lists we're iterating mutate.
            if (!pendingDeaths.Contains(unit)) {
                pendingDeaths.Add(unit);
            }
        } else {
            unit.unitManager.DestroyUnit(unit);
        }
    }

    private static void FlushPendingDeaths() {
        if (pendingDeaths.Count == 0) return;
        // Copy before clearing, because DestroyUnit may start new Inject calls that queue more
        // deaths.
        var snapshot = new List<RuntimeBattleUnit>(pendingDeaths);
        pendingDeaths.Clear();
        foreach (var unit in snapshot) {
            // Re-check at flush time: a death trigger may have healed the unit.
            if (unit.currentBlood <= 0) {
                unit.unitManager.DestroyUnit(unit);
            }
        }
    }

    // Call on scene transition / run reset to clear any leaked deferred deaths.
    public static void Reset() {
        injectDepth = 0;
        pendingDeaths.Clear();
    }
}
