using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns "{type:name}text{/type}" annotations into styled, linked text and into tooltip contents.
/// </summary>
public static class AnnotatedTextProcessor
{
    /// <summary>
    /// Replaces each annotation with its bold display text (in the keyword's colour, after its
    /// icon); a resolved annotation becomes a link whose tooltip is in LinkTooltips.
    /// </summary>
    public static AnnotatedTextResult ProcessForContainer(string text)
    {
        var parsed = TooltipAnnotationParser.Parse(text);
        var result = new AnnotatedTextResult();
        var styled = new StringBuilder(parsed.CleanText);

        // From the last annotation back, so the clean-text indices of earlier ones stay valid.
        for (int i = parsed.Annotations.Count - 1; i >= 0; i--)
        {
            TooltipAnnotation a = parsed.Annotations[i];
            string part = $"<b>{a.DisplayText}</b>";
            if (a.Icon != null)
                part = $"<sprite name=\"{a.AssetName}\">{part}";
            if (a.ColorOverride.HasValue)
                part = $"<color=#{ColorUtility.ToHtmlStringRGBA(a.ColorOverride.Value)}>{part}</color>";
            if (a.TooltipContent != null)
            {
                string linkId = $"{a.Type}:{a.AssetName}";
                result.LinkTooltips[linkId] = a.TooltipContent;
                part = $"<link=\"{linkId}\">{part}</link>";
            }

            styled.Remove(a.StartIndex, a.EndIndex - a.StartIndex).Insert(a.StartIndex, part);
        }

        result.StyledText = styled.ToString();
        return result;
    }

    /// <summary>
    /// The tooltips of the text's annotations in order, each followed by those of its own
    /// description. Keys such as "Status:Burn" already in seenKeys are skipped, and every key taken
    /// is added, so a cycle ends.
    /// </summary>
    public static List<ITooltipContent> CollectTooltipsRecursive(string text, HashSet<string> seenKeys)
    {
        var tooltips = new List<ITooltipContent>();
        foreach (TooltipAnnotation a in TooltipAnnotationParser.Parse(text).Annotations)
        {
            if (a.TooltipContent == null)
                continue;

            var (key, description) = Describe(a);
            if (!seenKeys.Add(key))
                continue;

            tooltips.Add(a.TooltipContent);
            tooltips.AddRange(CollectTooltipsRecursive(description, seenKeys));
        }
        return tooltips;
    }

    /// <summary>
    /// The key and description of a resolved annotation's asset.
    /// </summary>
    static (string key, string description) Describe(TooltipAnnotation a)
    {
        switch (a.Type)
        {
            case AnnotationType.Status:
                Status status = AssetLookup.GetStatus(a.AssetName);
                return ($"Status:{status.Name}", status.Description);
            case AnnotationType.Card:
                Card card = ((CardImageTooltipContent)a.TooltipContent).Card;
                return ($"Card:{card.Name}", card.Description);
            case AnnotationType.Artifact:
                Artifact artifact = ((ArtifactTooltipContent)a.TooltipContent).Artifact;
                return ($"Artifact:{artifact.Name}", artifact.Description);
            case AnnotationType.Keyword:
                Keyword keyword = AssetLookup.GetKeyword(a.AssetName);
                return ($"Keyword:{keyword.Name}", keyword.Description);
            default:
                Term term = AssetRegistry.Instance.TermRegistry.GetTerm(a.AssetName);
                return ($"Term:{term.Name}", term.Description);
        }
    }
}
