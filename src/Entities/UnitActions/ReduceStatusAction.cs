using System;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class ReduceStatusAction : ActionOnUnits
	{
		[SerializeField] private bool byType;
		[SerializeField] private StatusType statusType;
		[SerializeField] private bool allStatuses;
		[SerializeReference] private AbstractGetter count;
		[SerializeField] private Status status;
		[SerializeField] private bool allStacks = true; // true = remove all stacks, false = remove specific number
		[SerializeReference] private AbstractGetter stacks; // number of stacks to remove (when allStacks is false)
		public VariableWrite saveStacksReduced = new VariableWrite();

		/// <summary>
		/// Sums the stacks removed across all targets and always writes that total to
		/// saveStacksReduced, even when it is zero.
		/// </summary>
		public override void Execute(ActionExecutionContext ctx)
		{

			int totalReduced = 0;
			foreach (var target in ResolveTargets(ctx))
			{
				if (byType)
				{
					// Reduce by Status Type
					if (allStacks)
					{
						// -1 stands for "all". As the stacks argument it means every stack, and as
						// the count argument it means every status of this type.
						if (allStatuses) totalReduced += target.ReduceStatus(statusType, -1, -1);
						else totalReduced += target.ReduceStatus(statusType, -1, count.GetValue(ctx, target));
					}
					else
					{
						if (allStatuses) totalReduced += target.ReduceStatus(statusType, stacks.GetValue(ctx, target), -1);
						else totalReduced += target.ReduceStatus(statusType, stacks.GetValue(ctx, target), count.GetValue(ctx, target));
					}
				}
				else
				{
					// Reduce by Specific Status
					if (allStacks) totalReduced += target.ReduceStatus(status.Name, -1); // Remove all stacks
					else totalReduced += target.ReduceStatus(status.Name, stacks.GetValue(ctx, target)); // Remove specific number
				}
			}

			saveStacksReduced.Write(ctx, totalReduced);
		}
	}
}
