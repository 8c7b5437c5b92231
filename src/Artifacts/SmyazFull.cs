/*
 * While in battle, puts a payer in front of the card manager's blood-price payer that spends its
 * stacks before any real blood, and swaps in another artifact once the stacks run out.
 * InstallPayer saves the current payer and wraps it, and RestorePayer puts it back. Battle start
 * and acquisition during battle install the payer, while battle end and removal restore it. The
 * wrapper reports spent stacks back through OnStacksConsumed, which restores the payer before it
 * calls ReplaceArtifact.
 */
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class SmyazFull : HardcodedArtifact
    {
        /// <summary>
        /// This is the artifact asset that replaces this one once its stacks are spent.
        /// </summary>
        public Artifact transformInto;

        /// <summary>
        /// This holds the payer that was in place before install, which is both the wrapper's
        /// fallback and the one restored later; it is null while no wrapper is installed.
        /// </summary>
        private IBloodPricePayer originalPayer;

        public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
        {
            base.OnAcquired(runData, false);
            // If acquired mid-battle, install the payer immediately rather than
            // waiting for the next OnBattleStart.
            if (IsInBattle)
                InstallPayer();
        }

        public override void OnRemoved()
        {
            RestorePayer();
            base.OnRemoved();
        }

        public override void OnBattleStart(BattleManager battleManager)
        {
            base.OnBattleStart(battleManager);
            InstallPayer();
        }

        public override void OnBattleEnd()
        {
            RestorePayer();
            base.OnBattleEnd();
        }

        private void InstallPayer()
        {
            originalPayer = cardManager.bloodPricePayer;
            cardManager.bloodPricePayer = new SmyazFullPayer(this, originalPayer);
        }

        private void RestorePayer()
        {
            // The payer is only written back during battle, but the saved one is cleared in every
            // case.
            if (originalPayer != null && IsInBattle)
                cardManager.bloodPricePayer = originalPayer;
            originalPayer = null;
        }

        /// <summary>
        /// The paying wrapper calls this after it has spent some stacks; while any stacks remain,
        /// it only shows the trigger.
        /// </summary>
        public void OnStacksConsumed(int amount)
        {
            Trigger();
            if (stacks > 0)
                return;

            // Stacks ran out. Uninstall the payer first, then swap the artifact
            // for its replacement, which keeps the leftover stack count.
            var leftoverStacks = stacks;
            RestorePayer();

            var replacement = runData.ReplaceArtifact(artifactInstance, transformInto);
            // The replacement's stack count is set through its template's hardcoded artifact.
            replacement.template.hardcodedArtifact.stacks = leftoverStacks;
        }
    }

    /// <summary>
    /// This wrapper takes blood prices out of the artifact's stacks first and passes any remainder
    /// to the payer it wraps.
    /// </summary>
    public class SmyazFullPayer : IBloodPricePayer
    {
        private readonly SmyazFull artifact;
        private readonly IBloodPricePayer fallback;

        public SmyazFullPayer(SmyazFull artifact, IBloodPricePayer fallback)
        {
            this.artifact = artifact;
            this.fallback = fallback;
        }

        public void Pay(RuntimeBattleUnit playerUnit, int price, string cardName)
        {
            // For a price of 5 with 3 stacks, 3 is spent from stacks and the other 2 go to the
            // fallback.
            var spent = Mathf.Min(price, artifact.stacks);
            artifact.stacks -= spent;

            var remainder = price - spent;
            if (remainder > 0)
                fallback.Pay(playerUnit, remainder, cardName);

            // The artifact is told about the spent stacks only after the fallback has paid, so if
            // that call swaps payers, the payment has already finished.
            if (spent > 0)
                artifact.OnStacksConsumed(spent);
        }

        // Report the stack count plus whatever the fallback can cover.
        public int GetBudget(RuntimeBattleUnit playerUnit)
        {
            return artifact.stacks + fallback.GetBudget(playerUnit);
        }
    }
}
