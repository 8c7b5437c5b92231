/// <summary>
/// Tutorial advance modes, with Click at zero, so an unset field reads as Click.
/// </summary>
public enum TutorialAdvanceMode
{
    Click,
    WaitForAction,
    WaitForSceneTransition
}
