/*
 * CalculateTargets always returns an empty array, so this strategy itself never yields a unit.
 */
namespace Entities.Targeting
{
    using System;
    using UnityEngine;

    /// <summary>
    /// 単体のユニットを対象にするストラテジー
    /// ユーザーが1回だけ選択し、保存しておく必要はありません
    /// </summary>
    [Serializable]
    public class PlayerSelectedUnit : IUnitTargetingStrategy
    {
        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            return Array.Empty<RuntimeBattleUnit>();
        }
    }
}
