/// <summary>
/// Five unit slots, Unit1 through Unit5, numbered zero to four, so Unit3 has the value 2.
/// </summary>
public enum UnitTargetingSlot
{
    Unit1, Unit2, Unit3, Unit4, Unit5
}
