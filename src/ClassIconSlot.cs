/*
 * A clickable icon for one character class, with locked and selected states. Awake registers one
 * listener that calls whichever callback Initialize stored last, so re-initializing never stacks
 * listeners. Locking disables the button, shows the overlay and sets full greyscale.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIEffectController))]
[RequireComponent(typeof(Button))]
public class ClassIconSlot : MonoBehaviour
{
    [SerializeField] Image iconImage;
    [SerializeField] GameObject lockedOverlay;
    [SerializeField] TMP_Text overlayText;
    [SerializeField] SpriteOutline outline;

    public CharacterClass CharacterClass { get; private set; }

    UIEffectController effectController;
    Button button;
    Action<ClassIconSlot> onClicked;

    void Awake()
    {
        effectController = GetComponent<UIEffectController>();
        button = GetComponent<Button>();
        button.onClick.AddListener(() => onClicked?.Invoke(this));
    }

    public void Initialize(CharacterClass characterClass, bool isUnlocked, Action<ClassIconSlot> onClicked)
    {
        CharacterClass = characterClass;
        this.onClicked = onClicked;

        iconImage.sprite = characterClass.selectionIcon;
        SetLocked(!isUnlocked);
    }

    /// <summary>
    /// The overlay text is written even when unlocking. overlayText is optional.
    /// </summary>
    public void SetLocked(bool locked, string text = "Locked")
    {
        button.interactable = !locked;
        lockedOverlay.SetActive(locked);
        effectController.SetGreyscale(locked ? 1f : 0f);

        if (overlayText)
        {
            overlayText.text = text;
        }
    }

    public void SetSelected(bool selected) => outline.enabled = selected;
}
