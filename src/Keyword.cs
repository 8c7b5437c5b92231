using UnityEngine;

/// <summary>
/// A card keyword: its texts, the rule flags it sets and an optional colour for its name.
/// </summary>
[CreateAssetMenu(fileName = "New Keyword", menuName = "Game/Keyword")]
public class Keyword : ScriptableObject
{
    public string guid;
    public LocalizedString Name;
    [LocalizedTextArea(2, 5)]
    public LocalizedString Description;
    public KeywordFlags flags;
    public bool useColorOverride;
    public Color colorOverride = Color.white;
}
