/*
 * Pairs a card view with a world-space source position, both set by the constructor.
 */
using UnityEngine;

public struct ResolveCardInfo {
    public CardView card;
    public Vector3 sourceWorldPos;

    public ResolveCardInfo(CardView card, Vector3 sourceWorldPos) {
        this.card = card;
        this.sourceWorldPos = sourceWorldPos;
    }
}
