// A stand-in for TextMeshPro (not TextMeshPro): the UI text component.
namespace TMPro
{
    /// <summary>The UI text component that scenes add.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
