using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArtifactView : HoverTooltipHandler
{
    [SerializeField] private Image iconImage;
    [SerializeField] private TMP_Text stacksText;

    private RuntimeArtifact artifactInstance;

    /// <summary>Set the artifact data and refresh all visuals.</summary>
    public void Initialize(RuntimeArtifact instance)
    {
        // Icon and stack visibility come from the template; the stack count comes from the
        // instance.
        artifactInstance = instance;
        iconImage.sprite = artifactInstance.template.Icon;
        iconImage.enabled = true;

        stacksText.gameObject.SetActive(artifactInstance.template.needStacks);
        UpdateStacks();
    }

    /// <summary>Refresh only the stacks number (call after gaining/using stacks).</summary>
    public void UpdateStacks()
    {
        // The text is only updated while it is shown, so artifacts without stacks never write it.
        if (stacksText.gameObject.activeSelf)
            stacksText.text = artifactInstance.stacks.ToString();
    }

    /// <summary>Play a quick pulse animation to indicate the artifact just triggered.</summary>
    public void PlayTriggerAnimation()
    {
        var cfg = SharedConfig.Instance.Animation;
        // Kills any running tween and resets scale first, so repeated triggers do not compound the
        // punch.
        transform.DOKill();
        transform.localScale = Vector3.one;
        transform.DOPunchScale(cfg.ArtifactTriggerPunchScale, cfg.ArtifactTriggerPunchDuration, 10);
    }

    protected override ITooltipContent GetTooltipContent()
    {
        // Before Initialize there is no data, so no tooltip is shown.
        if (artifactInstance == null) return null;
        var artifact = artifactInstance.template;

        var artifactContent = new ArtifactTooltipContent
        {
            Artifact = artifact,
            Stacks = artifactInstance.stacks
        };

        // Exclude the artifact itself from keyword sub-tooltips
        var processedKeywords = new HashSet<string> { $"Artifact:{artifact.Name}" };
        var keywordResults = AnnotatedTextProcessor.CollectTooltipsRecursive(artifact.Description, processedKeywords);

        // Without keywords the plain artifact tooltip is returned with no composite wrapper.
        if (keywordResults.Count == 0)
            return artifactContent;

        // Combine the custom artifact tooltip with keyword tooltips
        return new CompositeTooltipContent(
            new[] { (ITooltipContent)artifactContent }.Concat(keywordResults).ToArray(), true);
    }
}
