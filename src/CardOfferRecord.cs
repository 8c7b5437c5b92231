/*
 * Serializable record of the card strings offered and the one picked.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CardOfferRecord {
    public List<string> offered;
    public string picked;
}
