/*
 * Status whose Attach and Detach perform no actions of their own.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Sleep : HardcodedStatus {
    public override void Attach(RuntimeBattleUnit self) {
        
    }
    public override void Detach(RuntimeBattleUnit self) {
        
    }
}
