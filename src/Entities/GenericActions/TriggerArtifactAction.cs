/*
 * Triggers a given artifact's hardcoded behaviour, but only when the run currently owns an
 * instance of it.
 */
using UnityEngine;

namespace Entities.GenericActions
{
    [System.Serializable]
    public class TriggerArtifactAction : TargetlessAction
    {
        public Artifact artifact;

        public override void Execute(ActionExecutionContext ctx)
        {
            if (artifact == null)
                return;
            var instance = ctx.RunData.GetArtifactInstance(artifact);
            if (instance == null)
                return;
            // The trigger goes through the asset's hardcodedArtifact object, not through the
            // instance that was looked up.
            artifact.hardcodedArtifact.Trigger();
        }
    }
}
