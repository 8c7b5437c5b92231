/*
 * Shows the run's blood and shard counts and the owned artifacts, and keeps them current through
 * change events on the RunData passed to Initialize. Each blood or shard handler compares the new
 * value with the one it last recorded and updates the text. For a nonzero change it also spawns a
 * floating number on the root canvas at that text's position. OnDestroy removes the subscriptions,
 * and LateUpdate sizes the belt behind the artifacts to the container's width each frame.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerResourcesDisplay : MonoBehaviour
{
    [Header("Blood")]
    public TMPro.TMP_Text bloodText;
    [Header("Shards")]
    public TMPro.TMP_Text shardsText;
    [Header("Artifacts")]
    public Transform artifactsContainer;
    public RectTransform artifactsBelt;
    [SerializeField] private float artifactsBeltPadding = 20f;

    /// <summary>
    /// Null until Initialize runs. OnDestroy uses this to skip unsubscribing.
    /// </summary>
    private RunData runData;

    // Previous values for spawning the delta pop
    private int prevCurrentBlood;
    private int prevMaxBlood;
    private int prevShards;

    public void Initialize(RunData runData)
    {
        this.runData = runData;
        // Baselines are taken before subscribing, so the first event's delta is measured from the
        // values present at Initialize, not from zero.
        prevCurrentBlood = runData.currentBlood;
        prevMaxBlood = runData.maximumBlood;
        prevShards = runData.bloodShards;
        runData.OnCurrentBloodChanged += OnCurrentBloodChanged;
        runData.OnMaxBloodChanged += OnMaxBloodChanged;
        runData.OnShardsChanged += OnShardsChanged;
        runData.OnArtifactsChanged += RefreshArtifacts;
        UpdateBlood();
        UpdateShards();
        RefreshArtifacts();
    }

    void OnDestroy()
    {
        if (runData == null) return;
        runData.OnCurrentBloodChanged -= OnCurrentBloodChanged;
        runData.OnMaxBloodChanged -= OnMaxBloodChanged;
        runData.OnShardsChanged -= OnShardsChanged;
        runData.OnArtifactsChanged -= RefreshArtifacts;
    }

    void OnCurrentBloodChanged()
    {
        // Example: recorded 30, current now 24. The delta is -6, the baseline becomes 24, and a -6
        // number pops at the blood text.
        int delta = runData.currentBlood - prevCurrentBlood;
        prevCurrentBlood = runData.currentBlood;
        UpdateBlood();
        if (delta != 0)
            SpawnResourceNumber(bloodText, delta);
    }

    void OnMaxBloodChanged()
    {
        int delta = runData.maximumBlood - prevMaxBlood;
        prevMaxBlood = runData.maximumBlood;
        UpdateBlood();
        // Max blood shares the blood text as its anchor, so raising the maximum by 5 pops +5 at
        // the same spot as a current-blood change.
        if (delta != 0)
            SpawnResourceNumber(bloodText, delta);
    }

    void OnShardsChanged()
    {
        int delta = runData.bloodShards - prevShards;
        prevShards = runData.bloodShards;
        UpdateShards();
        if (delta != 0)
            SpawnResourceNumber(shardsText, delta);
    }

    public void UpdateBlood()
    {
        if (bloodText == null)
            return;

        bloodText.text = $"{runData.currentBlood} / {runData.maximumBlood}";
    }

    public void UpdateShards()
    {
        // Unlike UpdateBlood this has no null check, so shardsText must be assigned.
        shardsText.text = $"{runData.bloodShards}";
    }

    void SpawnResourceNumber(TMPro.TMP_Text anchor, int delta)
    {
        // The number is parented to the top-level canvas, and its world position is copied from
        // the anchor. It sits over the text whatever layouts the text is nested in.
        Canvas canvas = GetComponentInParent<Canvas>().rootCanvas;
        FloatingNumberView number = Instantiate(PrefabRegistry.Instance.resourceNumber, canvas.transform);
        number.transform.position = anchor.transform.position;
        number.Initialize(delta);
    }

    public void RefreshArtifacts()
    {
        // Calls CreateView for every owned artifact, both at Initialize and on each
        // artifacts-changed event.
        foreach (var artifact in runData.artifacts)
        {
            artifact.CreateView(artifactsContainer);
        }
    }

    void LateUpdate()
    {
        if (artifactsBelt == null) return;
        // The cast requires the container to be a RectTransform. The belt width is the container
        // width plus padding, for example 180 + 20 = 200.
        RectTransform container = (RectTransform)artifactsContainer;

        Vector2 beltSize = artifactsBelt.sizeDelta;
        beltSize.x = container.rect.width + artifactsBeltPadding;
        artifactsBelt.sizeDelta = beltSize;
    }
}
