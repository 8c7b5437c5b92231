/*
 * Tooltip content types for plain title and description text, an artifact with an optional stack
 * count, a card image, and a group of nested contents. Each one creates its view by instantiating
 * its own prefab from the prefab registry under the given parent. Filling the view is left to the
 * view's Initialize.
 */
using UnityEngine;

public class TextTooltipContent : ITooltipContent
{
    public string Title;
    public string Description;

    /// <summary>
    /// The parameterless constructor allows Title and Description to be set with an object
    /// initializer.
    /// </summary>
    public TextTooltipContent() { }

    public TextTooltipContent(string title, string description)
    {
        Title = title;
        Description = description;
    }

    public virtual ITooltipView CreateView(Transform parent)
    {
        return Object.Instantiate(PrefabRegistry.Instance.textTooltip, parent);
    }
}

public class ArtifactTooltipContent : ITooltipContent
{
    public Artifact Artifact;
    public int? Stacks;

    public ITooltipView CreateView(Transform parent)
    {
        return Object.Instantiate(PrefabRegistry.Instance.artifactImageTooltip, parent);
    }
}

public class CardImageTooltipContent : ITooltipContent
{
    public Card Card;

    public ITooltipView CreateView(Transform parent)
    {
        return Object.Instantiate(PrefabRegistry.Instance.cardImageTooltip, parent);
    }
}

public class CompositeTooltipContent : ITooltipContent
{
    public ITooltipContent[] Contents;

    /// <summary>
    /// When true, the artifact tooltip is shown first (left) and the parent tooltip second (right),
    /// instead of the default parent-first-then-artifact ordering.
    /// </summary>
    public bool ArtifactFirst;

    /// <summary>
    /// artifactFirst defaults to false, which keeps the parent-first ordering.
    /// </summary>
    public CompositeTooltipContent(ITooltipContent[] contents, bool artifactFirst = false)
    {
        Contents = contents;
        ArtifactFirst = artifactFirst;
    }

    public ITooltipView CreateView(Transform parent)
    {
        return Object.Instantiate(PrefabRegistry.Instance.compositeTooltip, parent);
    }
}
