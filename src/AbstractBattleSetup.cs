/*
 * Serializable base for steps whose Setup applies one change using tutorial hooks and run data.
 */
using System;

[Serializable]
public abstract class AbstractBattleSetup
{
    public abstract void Setup(TutorialHooks hooks, RunData runData);
}
