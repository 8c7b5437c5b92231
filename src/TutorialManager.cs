using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the tutorial sequences of a tutorial run. Each map or battle scene loaded during the run is
/// one phase; phase N plays TutorialConfig.Sequences[N - 1] through the tutorial overlay.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    private TutorialSequencePlayer player;

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        var runData = GameManager.Instance.runData;
        if (!runData.isTutorial)
            return;

        // The first scene of a tutorial run starts the tutorial.
        if (runData.tutorialPhase == 0)
            runData.tutorialHooks = new TutorialHooks();
        runData.tutorialPhase++;

        var sequences = SharedConfig.Instance.Tutorial.Sequences;
        if (sequences == null || runData.tutorialPhase > sequences.Length)
            return;

        StartCoroutine(Play(sequences[runData.tutorialPhase - 1], runData));
    }

    /// <summary>
    /// Waits one frame so the scene's Start methods (a battle's units and hand) have run, then puts
    /// the overlay on the scene's root canvas, which holds BattleManager or MapManager.
    /// </summary>
    private IEnumerator Play(TutorialSequenceData sequence, RunData runData)
    {
        yield return null;
        Component root = FindFirstObjectByType<BattleManager>();
        if (root == null)
            root = FindFirstObjectByType<MapManager>();
        if (root == null)
            yield break;

        player = Instantiate(PrefabRegistry.Instance.tutorialOverlay, root.transform);
        player.Play(sequence, runData);
    }

    /// <summary>
    /// Ends the tutorial and removes its overlay.
    /// </summary>
    public void StopTutorial()
    {
        if (player != null)
            Destroy(player.gameObject);
        player = null;
    }
}
