/*
 * Shows how many cards are in the run's meta deck on a button, and clicking it opens the deck view
 * window with that deck under the configured title. Initialize must run before anything appears;
 * it subscribes to the run's deck-change event, which OnDestroy removes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MetaDeckView : MonoBehaviour
{
    [SerializeField] private TMP_Text countText;
    [HideInInspector] public RunData runData;
    [HideInInspector] public DeckViewWindow deckViewWindow;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnViewClicked);
    }

    public void Initialize(RunData runData, DeckViewWindow deckViewWindow)
    {
        this.runData = runData;
        this.deckViewWindow = deckViewWindow;
        // Subscribing before the first refresh keeps the count current after any later deck
        // change.
        runData.OnDeckChanged += UpdateVisuals;
        UpdateVisuals();
    }

    private void OnDestroy()
    {
        if (runData != null)
        {
            runData.OnDeckChanged -= UpdateVisuals;
        }
    }

    public void UpdateVisuals()
    {
        if (runData == null) return;

        int count = runData.metaDeck.Count;
        countText.text = count.ToString();
    }

    private void OnViewClicked()
    {
        if (deckViewWindow == null || runData == null) return;

        deckViewWindow.ShowView(SharedConfig.Instance.UIStrings.DeckTitle, runData.metaDeck);
    }
}
