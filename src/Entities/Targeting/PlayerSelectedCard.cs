/*
 * CalculateTargets always returns an empty array, so this strategy itself never yields a card.
 */
namespace Entities.Targeting
{
    using System;
    using UnityEngine;

    /// <summary>
    /// 単体のカードを対象にするストラテジー
    /// ユーザーが1回だけ選択し、保存しておく必要はありません
    /// </summary>
    [Serializable]
    public class PlayerSelectedCard : ICardTargetingStrategy
    {
        public RuntimeCard[] CalculateTargets(ActionExecutionContext ctx)
        {
            return Array.Empty<RuntimeCard>();
        }
    }
}
