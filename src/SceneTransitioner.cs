/*
 * Builds a full-screen black overlay at runtime and uses DOTween to slide it across the screen
 * around a scene load. TransitionToScene slides the panel in from the right edge to cover the
 * screen and loads the scene when that tween ends. A one-shot sceneLoaded handler then slides the
 * panel out to the left and resets it. The transitioning flag is set at the start and cleared only
 * after the wipe-out, so overlapping calls do nothing. The most recently awakened component
 * becomes the static Instance.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Simple right-to-left wipe panel.
/// Slides a black rectangle from off-screen right to off-screen left
/// during scene transitions.
///
/// Usage:
///   SceneTransitioner.Instance.TransitionToScene("SceneName");
/// </summary>
public class SceneTransitioner : MonoBehaviour
{
    private static SceneTransitioner instance;
    private RectTransform panel;
    public bool transitioning = false;

    public static SceneTransitioner Instance => instance;

    void Awake()
    {
        instance = this;
        CreateOverlay();
    }

    void CreateOverlay()
    {
        // Canvas — attached to SceneTransitioner itself
        var transitionCanvas = new GameObject("TransitionCanvas");
        transitionCanvas.transform.SetParent(transform);

        var canvas = transitionCanvas.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // A high sorting order keeps the wipe drawn above overlay canvases that have lower orders.
        canvas.sortingOrder = 999;

        var scaler = transitionCanvas.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(1920, 1080);
        scaler.matchWidthOrHeight = 0.5f;

        transitionCanvas.AddComponent<GraphicRaycaster>();

        // Wipe panel — starts off-screen right (no black visible)
        var panelObj = new GameObject("WipePanel");
        panelObj.transform.SetParent(transitionCanvas.transform, false);

        var image = panelObj.AddComponent<Image>();
        image.color = Color.black;

        panel = panelObj.GetComponent<RectTransform>();
        panel.anchorMin = Vector2.zero;
        panel.anchorMax = Vector2.one;
        panel.offsetMin = Vector2.zero;
        panel.offsetMax = Vector2.zero;
        // With stretched anchors the panel fills the canvas, so shifting it by the reference width
        // parks it just past the right edge.
        panel.anchoredPosition = new Vector2(scaler.referenceResolution.x, 0f);
    }

    public void TransitionToScene(string sceneName)
    {
        if (transitioning) return;
        transitioning = true;

        float duration = SharedConfig.Instance.Animation.SceneTransitionDuration;
        float width = panel.rect.width;

        // Phase 1: wipe in (black panel slides left to cover screen)
        panel.anchoredPosition = new Vector2(width, 0f);
        // SetUpdate(true) runs the tween on unscaled time, so it still moves when Time.timeScale
        // is zero. The sceneLoaded handler is subscribed only after the screen is covered, so it
        // reacts to this load.
        panel.DOAnchorPosX(0f, duration).SetEase(Ease.InOutQuad).SetUpdate(true).OnComplete(() =>
        {
            SceneManager.sceneLoaded += OnSceneLoadedAfterTransition;
            SceneManager.LoadScene(sceneName);
        });
    }

    private void OnSceneLoadedAfterTransition(Scene scene, LoadSceneMode mode)
    {
        // Unsubscribing first makes the handler run once per transition.
        SceneManager.sceneLoaded -= OnSceneLoadedAfterTransition;

        float duration = SharedConfig.Instance.Animation.SceneTransitionDuration;
        float width = panel.rect.width;

        // Phase 2: wipe out (black panel slides left off screen)
        panel.DOAnchorPosX(-width, duration).SetDelay(0.15f).SetEase(Ease.InOutQuad).SetUpdate(true).OnComplete(() =>
        {
            panel.anchoredPosition = new Vector2(width, 0f);
            transitioning = false;
        });
    }
}
