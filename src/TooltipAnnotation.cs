/*
 * Parses inline tooltip markup of the form {type:name}text{/type}. Parse walks the regex matches
 * in order and turns each into a TooltipAnnotation whose indices point into the markup-free text.
 * ResolveAnnotation then looks up the named asset and attaches an icon, tooltip content or keyword
 * color. A failed lookup logs a warning, but the annotation is still returned. CleanText comes
 * from the same regex and keeps only each display text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// One annotated span. TooltipContent stays null for CardType and Class annotations and for any
/// failed lookup.
/// </summary>
public class TooltipAnnotation
{
    public AnnotationType Type;
    public string AssetName;
    public string DisplayText;
    public int StartIndex; // Position in CLEAN text (without {} syntax)
    /// <summary>
    /// EndIndex is exclusive, since it equals StartIndex plus the length of DisplayText.
    /// </summary>
    public int EndIndex;   // Position in CLEAN text (without {} syntax)
    public ITooltipContent TooltipContent;
    public Color? ColorOverride; // For keywords in tooltips area with color override
    public Sprite Icon;
}

/// <summary>
/// Group 1 captures the type code, group 2 an optional name after a colon, and group 3 the display
/// text. The closing tag must repeat the same code through the backreference. Display text cannot
/// contain '{', so annotations do not nest. The alternation tries "c" before "ct" and "cl", but
/// backtracking still reaches those when "c" alone fails, as in {ct:Attack}.
/// </summary>
public static class TooltipAnnotationParser
{
    // Regex to match {type:name}text{/type} annotations
    private static readonly Regex AnnotationPattern = new(
        @"\{(s|c|a|k|t|ct|cl)(?::([^}]+))?\}([^{]*)\{/\1\}",
        RegexOptions.Compiled
    );

    public class ParseResult
    {
        public List<TooltipAnnotation> Annotations;
        public string CleanText; // Text with {} syntax removed
    }

    /// <summary>
    /// Null or empty input returns no annotations and an empty CleanText.
    /// </summary>
    public static ParseResult Parse(string text)
    {
        var result = new ParseResult
        {
            Annotations = new List<TooltipAnnotation>(),
            CleanText = text ?? string.Empty
        };

        if (string.IsNullOrEmpty(text))
        {
            return result;
        }

        // Find all annotations with their positions in the original text
        var matches = AnnotationPattern.Matches(text);
        int removedCharCount = 0; // Track how many characters we've removed so far
        
        foreach (Match match in matches)
        {
            string typeChar = match.Groups[1].Value;
            // Without ":name", the display text doubles as the asset name, so {k}Burn{/k} looks up
            // "Burn".
            string assetName = match.Groups[2].Success 
                ? match.Groups[2].Value 
                : match.Groups[3].Value;
            string displayText = match.Groups[3].Value;
            
            // Calculate position in CLEAN text by subtracting removed characters
            int startInClean = match.Index - removedCharCount;
            
            // Track that we'll remove the annotation syntax (e.g., "{c:name}" and "{/c}")
            int syntaxLength = match.Length - displayText.Length;
            // The syntax length of each match is subtracted from the positions of all later
            // matches. For "Gain {s:Block}Block{/s} now", the match starts at 5 with length 18, so
            // syntaxLength is 13 and the span runs from 5 to 10 in "Gain Block now". The next
            // match would then sit 13 characters earlier than in the raw text.
            removedCharCount += syntaxLength;

            // AssetName is trimmed for the lookup, but DisplayText keeps its spaces.
            var annotation = new TooltipAnnotation
            {
                Type = ParseType(typeChar),
                AssetName = assetName.Trim(),
                DisplayText = displayText,
                StartIndex = startInClean,
                EndIndex = startInClean + displayText.Length,
                TooltipContent = null
            };

            ResolveAnnotation(annotation);
            result.Annotations.Add(annotation);
        }

        // Clean text: remove all annotation syntax
        result.CleanText = AnnotationPattern.Replace(text, "$3");

        // CleanText is produced by a second pass with the same pattern, so its spans line up with
        // the indices computed above.
        return result;
    }

    private static AnnotationType ParseType(string typeChar)
    {
        return typeChar switch
        {
            "s" => AnnotationType.Status,
            "c" => AnnotationType.Card,
            "a" => AnnotationType.Artifact,
            "k" => AnnotationType.Keyword,
            "t" => AnnotationType.Term,
            "ct" => AnnotationType.CardType,
            "cl" => AnnotationType.Class,
            _ => AnnotationType.Keyword
        };
    }

    /// <summary>
    /// Each case looks up the asset by AssetName. A miss logs a warning and returns early, leaving
    /// Icon and TooltipContent unset.
    /// </summary>
    private static void ResolveAnnotation(TooltipAnnotation annotation)
    {
        switch (annotation.Type)
        {
            case AnnotationType.Status:
                var status = AssetLookup.GetStatus(annotation.AssetName);
                if (status == null)
                {
                    Debug.LogWarning($"[TooltipAnnotation] Status not found: {annotation.AssetName}");
                    return;
                }
                
                // When the status has an icon, its title is prefixed with a TextMeshPro sprite
                // tag. The sprite is named by the asset name, not the status name.
                annotation.Icon = status.Icon;
                // Build inline icon tag if icon exists
                string statusTitle = status.Icon != null 
                    ? $"<sprite name=\"{annotation.AssetName}\"> {status.Name}" 
                    : status.Name;
                annotation.TooltipContent = new TextTooltipContent(statusTitle, status.Description);
                break;

            case AnnotationType.Card:
                Card card = AssetLookup.GetCard(annotation.AssetName);
                if (card == null)
                {
                    Debug.LogWarning($"[TooltipAnnotation] Card not found: {annotation.AssetName}");
                    return;
                }

                annotation.TooltipContent = new CardImageTooltipContent { Card = card };
                break;

            case AnnotationType.Artifact:
                var artifact = AssetLookup.GetArtifact(annotation.AssetName);
                if (artifact == null)
                {
                    Debug.LogWarning($"[TooltipAnnotation] Artifact not found: {annotation.AssetName}");
                    return;
                }

                annotation.Icon = artifact.Icon;
                annotation.TooltipContent = new ArtifactTooltipContent { Artifact = artifact };
                break;

            case AnnotationType.Keyword:
                var keyword = AssetLookup.GetKeyword(annotation.AssetName);
                if (keyword == null)
                {
                    Debug.LogWarning($"[TooltipAnnotation] Keyword not found: {annotation.AssetName}");
                    return;
                }

                annotation.TooltipContent = new TextTooltipContent(keyword.Name, keyword.Description);
                
                // Store color override for use in tooltips area
                if (keyword.useColorOverride)
                {
                    annotation.ColorOverride = keyword.colorOverride;
                }
                break;

            case AnnotationType.Term:
                TermRegistry termRegistry = AssetRegistry.Instance.TermRegistry;
                if (termRegistry == null)
                {
                    Debug.LogWarning($"[TooltipAnnotation] TermRegistry not assigned in AssetRegistry");
                    return;
                }
                
                var term = termRegistry.GetTerm(annotation.AssetName);
                if (term == null)
                {
                    Debug.LogWarning($"[TooltipAnnotation] Term not found: {annotation.AssetName}");
                    return;
                }

                // Terms follow the same title rule as statuses, adding a sprite tag named by
                // AssetName when the term has an icon.
                annotation.Icon = term.Icon;
                // Build inline icon tag if icon exists
                string termTitle = term.Icon != null 
                    ? $"<sprite name=\"{annotation.AssetName}\"> {term.Name}" 
                    : term.Name;
                annotation.TooltipContent = new TextTooltipContent(termTitle, term.Description);
                break;

            case AnnotationType.CardType:
                // The name is matched to a CardType member ignoring case. Only an icon is set,
                // with no tooltip content.
                if (!Enum.TryParse(annotation.AssetName, ignoreCase: true, out CardType cardType))
                {
                    Debug.LogWarning($"[TooltipAnnotation] CardType not found: {annotation.AssetName}");
                    return;
                }
                
                annotation.Icon = AssetRegistry.Instance.GetCardTypeSprite(cardType);
                break;

            case AnnotationType.Class:
                var characterClass = AssetLookup.GetCharacterClass(annotation.AssetName);
                if (characterClass == null)
                {
                    Debug.LogWarning($"[TooltipAnnotation] CharacterClass not found: {annotation.AssetName}");
                    return;
                }

                // Class annotations likewise get only the class's selectionIcon.
                annotation.Icon = characterClass.selectionIcon;
                break;

            default:
                break;
        }
    }
}
