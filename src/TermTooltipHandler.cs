/*
 * Hover handler whose tooltip shows the registry term named termName. It shows no tooltip when the
 * registry or the term is absent.
 */
using UnityEngine;

public class TermTooltipHandler : HoverTooltipHandler
{
    [SerializeField] private string termName;

    protected override ITooltipContent GetTooltipContent()
    {
        var registry = AssetRegistry.Instance.TermRegistry;
        if (registry == null)
            return null;

        var term = registry.GetTerm(termName);
        if (term == null)
            return null;

        return new TextTooltipContent(term.Name, term.Description);
    }
}
