/// <summary>
/// Lets an object supply an array of tooltip content entries.
/// </summary>
public interface ITooltipProvider
{
    ITooltipContent[] GetTooltipContent();
}
