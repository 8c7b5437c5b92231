/// <summary>
/// Language identifiers, numbered implicitly from zero in declaration order, with En as zero.
/// </summary>
public enum Language
{
    En, Ru, Zh, De, Es, PtBr, Ja, Fr, Ko, It, Pl, Tr
}
