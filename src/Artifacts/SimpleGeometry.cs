/*
 * Rounds every odd shield gain up by one before it is applied, so 5 shield becomes 6.
 */
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class SimpleGeometry : HardcodedArtifact, IHandles<GainingShieldTriggerArgs>
    {
        public void Execute(GainingShieldTriggerArgs args)
        {
            if (args.amount % 2 != 0)
            {
                args.amount += 1;
                Trigger();
            }
        }
    }
}
