/// <summary>
/// Five context variable slots; WriteContextVarAction uses each value as an array index.
/// </summary>
public enum ContextVarSlot
{
    ContextVar1,
    ContextVar2,
    ContextVar3,
    ContextVar4,
    ContextVar5,
}
