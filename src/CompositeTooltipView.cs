/*
 * Builds one tooltip from a CompositeTooltipContent by sorting its items into three sections. Text
 * items become KeywordEntry rows, while each artifact item and each card item spawns its own view
 * through CreateView and is initialized here. A section with no items is deactivated. Every
 * spawned object is kept in a list so that OnDestroy can destroy it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CompositeTooltipView : MonoBehaviour, ITooltipView
{
    [SerializeField] private Transform keywordsContainer;
    [SerializeField] private Transform artifactsContainer;
    [SerializeField] private Transform cardsContainer;
    [SerializeField] private KeywordEntry keywordEntryPrefab;
    
    /// <summary>
    /// Holds the spawned row GameObjects rather than the KeywordEntry components, since OnDestroy
    /// is the only reader of this list.
    /// </summary>
    private List<GameObject> keywordEntries = new List<GameObject>();
    private List<ITooltipView> artifactViews = new List<ITooltipView>();
    private List<ITooltipView> cardViews = new List<ITooltipView>();
    
    // Exposed for tint control
    public System.Collections.Generic.List<ITooltipView> CardViews => cardViews;

    public GameObject GameObject => gameObject;
    public RectTransform RectTransform => (RectTransform)transform;

    public void Initialize(ITooltipContent content)
    {
        // The cast throws InvalidCastException for other content types. At the end,
        // SetSiblingIndex(0) moves either the artifacts or the keywords container to the front,
        // and the other two keep their relative order. For example, keywords, artifacts, cards
        // becomes artifacts, keywords, cards when ArtifactFirst is true.
        CompositeTooltipContent composite = (CompositeTooltipContent)content;
        
        // Separate contents by type
        var textContents = new List<TextTooltipContent>();
        var artifactContents = new List<ArtifactTooltipContent>();
        var cardContents = new List<CardImageTooltipContent>();
        
        // Items are matched by runtime type and keep their relative order within each section. An
        // item of any other ITooltipContent type is not displayed.
        foreach (ITooltipContent content_item in composite.Contents)
        {
            if (content_item is TextTooltipContent textContent)
            {
                textContents.Add(textContent);
            }
            else if (content_item is ArtifactTooltipContent artifactContent)
            {
                artifactContents.Add(artifactContent);
            }
            else if (content_item is CardImageTooltipContent cardContent)
            {
                cardContents.Add(cardContent);
            }
        }
        
        // Populate keywords section
        if (textContents.Count > 0)
        {
            keywordsContainer.gameObject.SetActive(true);
            foreach (var textContent in textContents)
            {
                KeywordEntry keywordInstance = Instantiate(keywordEntryPrefab, keywordsContainer);
                keywordInstance.SetContent(textContent.Title, textContent.Description);
                keywordEntries.Add(keywordInstance.gameObject);
            }
        }
        else
        {
            keywordsContainer.gameObject.SetActive(false);
        }
        
        // Populate artifacts section
        if (artifactContents.Count > 0)
        {
            artifactsContainer.gameObject.SetActive(true);
            foreach (var artifactContent in artifactContents)
            {
                // The view is created under the section's container and then initialized with the
                // same content item.
                ITooltipView artifactView = artifactContent.CreateView(artifactsContainer);
                artifactView.Initialize(artifactContent);
                artifactViews.Add(artifactView);
            }
        }
        else
        {
            artifactsContainer.gameObject.SetActive(false);
        }
        
        // Populate cards section
        if (cardContents.Count > 0)
        {
            cardsContainer.gameObject.SetActive(true);
            foreach (var cardContent in cardContents)
            {
                ITooltipView cardView = cardContent.CreateView(cardsContainer);
                cardView.Initialize(cardContent);
                cardViews.Add(cardView);
            }
        }
        else
        {
            cardsContainer.gameObject.SetActive(false);
        }
        
        // Swap sections if artifact content is first
        if (composite.ArtifactFirst)
        {
            // Move artifacts to the beginning
            artifactsContainer.SetSiblingIndex(0);
        }
        else
        {
            // Move keywords to the beginning
            keywordsContainer.SetSiblingIndex(0);
        }
    }

    /// <summary>
    /// Each entry is destroyed through its GameObject, so the OnDestroy of every nested view also
    /// runs, for example a card view destroying its CardView.
    /// </summary>
    private void OnDestroy()
    {
        // Clean up spawned entries
        foreach (GameObject entry in keywordEntries)
        {
            Destroy(entry);
        }
        keywordEntries.Clear();
        
        foreach (ITooltipView view in artifactViews)
        {
            Destroy(view.GameObject);
        }
        artifactViews.Clear();
        
        foreach (ITooltipView view in cardViews)
        {
            Destroy(view.GameObject);
        }
        cardViews.Clear();
    }
}
