/// <summary>
/// Selects the blood figure used: current, maximum, or missing amount.
/// </summary>
public enum BloodType
{
    Current,
    Max,
    Missing,
}
