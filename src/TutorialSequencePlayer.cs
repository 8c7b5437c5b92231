using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The tutorial overlay: plays the steps of one sequence. Each step shows its texts, cuts spotlight
/// holes around its highlights, runs its battle setups and advances by its advance mode.
/// </summary>
public class TutorialSequencePlayer : MonoBehaviour
{
    [SerializeField] SpotlightRaycastFilter spotlight;
    /// <summary>
    /// Blocks input only while a step waits for a click on the overlay.
    /// </summary>
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] RectTransform textContainer;

    private TutorialSequenceData sequence;
    private RunData runData;
    private int stepIndex = -1;
    private TutorialStepData step;
    private readonly List<TMP_Text> texts = new List<TMP_Text>();

    public void Play(TutorialSequenceData sequence, RunData runData)
    {
        this.sequence = sequence;
        this.runData = runData;
        spotlight.onClick = OnOverlayClicked;
        NextStep();
    }

    void NextStep()
    {
        foreach (var text in texts)
            Destroy(text.gameObject);
        texts.Clear();

        stepIndex++;
        if (sequence.steps == null || stepIndex >= sequence.steps.Length)
        {
            // The sequence is over: the overlay leaves the game to the player.
            step = null;
            Destroy(gameObject);
            return;
        }
        step = sequence.steps[stepIndex];

        if (step.textEntries != null)
        {
            foreach (var entry in step.textEntries)
            {
                var text = Instantiate(PrefabRegistry.Instance.tutorialText, textContainer);
                text.text = entry.text;
                text.rectTransform.anchoredPosition = entry.position;
                text.rectTransform.sizeDelta = entry.size;
                texts.Add(text);
            }
        }

        if (step.battleSetups != null)
        {
            foreach (var setup in step.battleSetups)
                setup.Setup(runData.tutorialHooks, runData);
        }

        canvasGroup.blocksRaycasts = step.advanceMode == TutorialAdvanceMode.Click;
        if (step.advanceMode == TutorialAdvanceMode.WaitForAction)
            step.waitCondition.Snapshot();
        UpdateHoles();
    }

    void Update()
    {
        if (step == null)
            return;
        UpdateHoles();
        // A scene transition destroys the overlay with its scene, which ends WaitForSceneTransition.
        if (step.advanceMode == TutorialAdvanceMode.WaitForAction && step.waitCondition.IsComplete())
            NextStep();
    }

    void OnOverlayClicked()
    {
        if (step != null && step.advanceMode == TutorialAdvanceMode.Click)
            NextStep();
    }

    /// <summary>
    /// Highlights follow their targets, so the holes are rebuilt every frame; a target that does not
    /// exist yet cuts no hole.
    /// </summary>
    void UpdateHoles()
    {
        var holes = new List<SpotlightHole>();
        if (step.highlights != null)
        {
            foreach (var highlight in step.highlights)
            {
                if (highlight.Resolve() == null)
                    continue;
                highlight.GetWorldRect(out Vector2 center, out Vector2 halfSize, out float angleDeg);
                if (highlight.shape == SpotlightShape.Circle)
                {
                    float radius = Mathf.Max(halfSize.x, halfSize.y) + highlight.radiusPadding;
                    halfSize = new Vector2(radius, radius);
                }
                else
                {
                    halfSize += Vector2.one * highlight.radiusPadding;
                }
                holes.Add(new SpotlightHole(center, halfSize, angleDeg * Mathf.Deg2Rad));
            }
        }
        spotlight.SetHoles(holes.ToArray());
    }
}
