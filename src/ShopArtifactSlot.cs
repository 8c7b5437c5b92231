using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

/// <summary>
/// Individual artifact slot in the shop.
/// Displays artifact with name/description tooltip on hover and price below.
/// </summary>
public class ShopArtifactSlot : MonoBehaviour
{
    [SerializeField] private Transform artifactViewContainer;
    [SerializeField] private TMP_Text priceText;
	
    public ArtifactView artifactView;
    private Button artifactButton;

    public Artifact Artifact { get; private set; }
    public int Price { get; private set; }
    public bool IsSold { get; private set; }

    private RuntimeArtifact tempInstance;

    public event Action<ShopArtifactSlot> OnPurchased;

    public void Initialize(Artifact artifact, int price)
    {
        Artifact = artifact;
        Price = price;
        priceText.text = price.ToString();

        // The runtime instance exists only to build the view; it is never bought and is torn down
        // in OnDestroy. The template stays linked to the instance the run owns.
        RuntimeArtifact owned = artifact.hardcodedArtifact.artifactInstance;
        tempInstance = new RuntimeArtifact(artifact);
        artifact.hardcodedArtifact.artifactInstance = owned;
        artifactView = tempInstance.CreateView(artifactViewContainer);

        artifactButton = artifactView.GetComponent<Button>();
        // A Button is added when the view has none so the artifact itself acts as the purchase
        // control.
        if (artifactButton == null)
        {
            artifactButton = artifactView.gameObject.AddComponent<Button>();
        }
        artifactButton.onClick.AddListener(OnPurchaseClicked);
    }

    public void SetAffordable(bool canAfford)
    {
        // A sold slot keeps its grey "sold" look and non-interactable button whatever gold changes
        // later.
        if (IsSold) return;

        if (artifactButton != null)
            artifactButton.interactable = canAfford;
        priceText.color = canAfford ? Color.white : Color.red;
    }

    public void MarkAsSold()
    {
        IsSold = true;
        if (artifactButton != null)
            artifactButton.interactable = false;
        // The view is hidden rather than destroyed; OnDestroy cleans it up through the runtime
        // instance.
        artifactView.gameObject.SetActive(false);
        priceText.text = SharedConfig.Instance.UIStrings.SoldText;
        priceText.color = Color.gray;
    }

    private void OnPurchaseClicked()
    {
        OnPurchased?.Invoke(this);
    }

    private void OnDestroy()
    {
        if (artifactButton != null)
            artifactButton.onClick.RemoveListener(OnPurchaseClicked);

        tempInstance?.DestroyView();
    }
}
