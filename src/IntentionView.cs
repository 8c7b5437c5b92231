/*
 * Shows an enemy's planned action as one or two icons plus an optional value label, and supplies
 * hover tooltip text for it. SetIntention stores the intention, activates the view, looks up icons
 * by kind in intentionMappings and fills the value label, colored by the primary kind.
 * GetTooltipContent reads that stored intention, so SetIntention must run before a tooltip is
 * requested.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IntentionView : HoverTooltipHandler
{
    public Image primaryActionIcon;
    public Image secondaryActionIcon;
    public TMP_Text valueText;

    /// <summary>
    /// Kept at one entry per EnemyIntentionKind value by OnValidate.
    /// </summary>
    public IntentionMapping[] intentionMappings;

    private IntentionData currentIntention;

    public void OnValidate()
    {
        var kinds = Enum.GetValues(typeof(EnemyIntentionKind)) as EnemyIntentionKind[];
        if (intentionMappings == null || intentionMappings.Length != kinds.Length)
        {
            // Resizing keeps existing entries up to the new length, so configured icons survive
            // when the enum grows or shrinks.
            Array.Resize(ref intentionMappings, kinds.Length);
        }

        for (int i = 0; i < kinds.Length; i++)
        {
            // Slot i is labeled as enum value i, which matches the enum only when its values run 0
            // to n-1.
            intentionMappings[i].intentionKind = (EnemyIntentionKind)i;
        }
    }

    public void SetIntention(IntentionData intention)
    {
        currentIntention = intention;

        gameObject.SetActive(true);

        primaryActionIcon.sprite = GetIcon(intention.PrimaryKind);
        primaryActionIcon.gameObject.SetActive(true);

        if (intention.SecondaryKind.HasValue)
        {
            secondaryActionIcon.sprite = GetIcon(intention.SecondaryKind.Value);
            secondaryActionIcon.gameObject.SetActive(true);
        }
        else
        {
            secondaryActionIcon.gameObject.SetActive(false);
        }

        UpdateValueText(intention);
    }

    private void UpdateValueText(IntentionData intention)
    {
        if (!intention.Value.HasValue)
        {
            valueText.gameObject.SetActive(false);
            return;
        }

        valueText.gameObject.SetActive(true);
        valueText.color = GetValueColor(intention.PrimaryKind);

        // For example, Value 6 with HitCount 3 shows "6 x 3"; a HitCount of 1 or less shows just
        // "6".
        if (intention.HitCount > 1)
        {
            valueText.text = $"{intention.Value} x {intention.HitCount}";
        }
        else
        {
            valueText.text = intention.Value.ToString();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // Helpers

    private Sprite GetIcon(EnemyIntentionKind kind)
    {
        // The first mapping with a matching kind wins; with no match the result is null and the
        // icon gets no sprite.
        foreach (var mapping in intentionMappings)
        {
            if (mapping.intentionKind == kind)
                return mapping.icon;
        }
        return null;
    }

    private string GetDescription(EnemyIntentionKind kind)
    {
        foreach (var mapping in intentionMappings)
        {
            if (mapping.intentionKind == kind)
                return mapping.description;
        }
        return null;
    }
    
    private static Color GetValueColor(EnemyIntentionKind kind)
    {
        var effectsConfig = SharedConfig.Instance.UIEffects;
        // Only Attack, Shield and Heal get configured colors; every other kind shows white.
        return kind switch
        {
            EnemyIntentionKind.Attack => effectsConfig.DamageValueColor,
            EnemyIntentionKind.Shield => effectsConfig.ShieldValueColor,
            EnemyIntentionKind.Heal => effectsConfig.HealValueColor,
            _ => Color.white,
        };
    }

    protected override ITooltipContent GetTooltipContent()
    {
        var config = SharedConfig.Instance.UIStrings;

        // Build descriptions
        string primaryDesc = string.Format(config.IntentionPrefixFormat, GetDescription(currentIntention.PrimaryKind));
        // With no secondary kind, the tooltip gets null as its second line.
        string secondaryDesc = currentIntention.SecondaryKind.HasValue
            ? string.Format(config.IntentionConjunctionFormat, GetDescription(currentIntention.SecondaryKind.Value))
            : null;
            

        return new TextTooltipContent(primaryDesc, secondaryDesc);
    }

}
