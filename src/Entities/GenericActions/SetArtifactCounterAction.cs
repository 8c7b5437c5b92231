/*
 * Sets, or adds to, the stack counter of this run's instance of a configured artifact, then
 * refreshes its view.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.GenericActions
{
	[Serializable]
	public class SetArtifactCounterAction : TargetlessAction
	{
		public Artifact artifact;
		[SerializeReference] public AbstractGetter value = new StaticValueGetter();
		public StacksOperation operation;

		public override void Execute(ActionExecutionContext ctx)
		{
			// Does nothing when no artifact is configured or the run holds no instance of it.
			if (artifact == null) return;
			var rt = ctx.RunData.GetArtifactInstance(artifact);
			if (rt == null) return;

			int val = value.GetValue(ctx);
			if (operation == StacksOperation.Set)
				rt.stacks = val;
			else
				rt.stacks += val;
			rt.UpdateView();
		}
	}
}
