using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A playable class: its texts, art, card colour, starting deck and its two starting artifacts.
/// </summary>
[CreateAssetMenu(fileName = "New Class", menuName = "Game/Character Class")]
public class CharacterClass : ScriptableObject
{
    public string guid;
    public LocalizedString Name;
    [LocalizedTextArea(3, 10)]
    public LocalizedString Description;
    [LocalizedTextArea(2, 5)]
    public LocalizedString FlavorText;
    public Sprite sprite;
    public Sprite selectionIcon;
    public Color ClassColor = Color.white;
    public List<Card> StartingDeck = new();
    public Artifact Redemption;
    public Artifact Judgement;
}
