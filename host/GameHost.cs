using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the Unity player's part on the console: boots the game, loads MenuScene, runs frames, delivers
/// input by object path and prints the screen (every active object's path with its text).
/// </summary>
public static class GameHost
{
    static GameObject hovered;

    /// <summary>
    /// Boots the game and loads the first scene (MenuScene unless another is named).
    /// </summary>
    public static void Start(string scene = "MenuScene")
    {
        Player.Boot(typeof(GameManager).Assembly);
        SceneManager.LoadScene(scene);
        Player.RunUntilIdle();
    }

    /// <summary>
    /// Runs one command line; returns false on quit.
    /// </summary>
    public static bool Execute(string line)
    {
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "click":
                Click(arg);
                break;
            case "hover":
                Hover(arg);
                break;
            case "key":
                Input.SimulateKeyDown(Enum.Parse<KeyCode>(arg, true));
                break;
            case "wait":
                int frames = (int)Math.Ceiling(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * 60);
                for (int i = 0; i < frames && !Player.QuitRequested; i++)
                    Player.RunFrame();
                break;
            case "screen":
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine($"unknown command: {parts[0]}");
                return true;
        }
        Player.RunUntilIdle();
        return !Player.QuitRequested;
    }

    /// <summary>
    /// Clicks the active object at PATH as a mouse does: the pointer moves onto it, the button goes
    /// down for a frame, then the click goes to the first handler up from the object.
    /// </summary>
    public static void Click(string path)
    {
        var target = Hover(path);
        Input.SimulateMouseButtonDown(0);
        Player.RunFrame();
        var data = Pointer(target);
        data.button = PointerEventData.InputButton.Left;
        data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
        ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// Moves the pointer onto the active object at PATH (leaving the one it was on).
    /// </summary>
    public static GameObject Hover(string path)
    {
        var target = Find(path) ?? throw new ArgumentException($"no active object at {path}");
        if (hovered != target)
        {
            var data = Pointer(target);
            if (hovered != null)
                ExecuteEvents.ExecuteHierarchy(hovered, data, ExecuteEvents.pointerExitHandler);
            hovered = target;
            Input.SetMousePosition(data.position);
            data.pointerEnter = target;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
        }
        return target;
    }

    /// <summary>
    /// A pointer at the centre of the object.
    /// </summary>
    static PointerEventData Pointer(GameObject target)
    {
        var center = target.transform is RectTransform rect ? rect.TransformPoint(rect.rect.center) : target.transform.position;
        return new PointerEventData(EventSystem.current) { position = center };
    }

    /// <summary>
    /// The active object at a path such as "Canvas/Panel/PlayButton"; a name shared by siblings takes
    /// "#n" (1-based) to pick one.
    /// </summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        IEnumerable<GameObject> level = Player.RootObjects;
        GameObject found = null;
        foreach (var part in names)
        {
            var name = part;
            int index = 1;
            int hash = part.LastIndexOf('#');
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out index))
                name = part.Substring(0, hash);
            found = level.Where(g => g.activeInHierarchy && g.name == name).Skip(index - 1).FirstOrDefault();
            if (found == null)
                return null;
            level = Children(found);
        }
        return found;
    }

    /// <summary>
    /// The screen: one line per active object that shows text, a picture or takes a click, with its path.
    /// Objects that take a click are marked [*], those that don't take it now [-].
    /// </summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (var root in Player.RootObjects)
            Print(root, "", sb);
        return sb.ToString();
    }

    static void Print(GameObject go, string parentPath, StringBuilder sb)
    {
        if (!go.activeInHierarchy)
            return;
        string path = parentPath + NameWithIndex(go);
        var parts = new List<string>();
        {
            var text = go.GetComponent<TMP_Text>();
            if (text != null && text.enabled && !string.IsNullOrWhiteSpace(text.text))
                parts.Add("\"" + Regex.Replace(text.text, "<[^>]+>", "").Replace("\n", " / ") + "\"");
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null)
                parts.Add("{" + image.sprite.name + "}");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
                parts.Add(toggle.isOn ? "(on)" : "(off)");
            var slider = go.GetComponent<Slider>();
            if (slider != null)
                parts.Add($"({slider.value:0.##})");
            var dropdown = go.GetComponent<TMP_Dropdown>();
            if (dropdown != null && dropdown.options.Count > dropdown.value)
                parts.Add($"<{dropdown.options[dropdown.value].text}>");
            if (go.GetComponents<Component>().Any(c => c is IPointerClickHandler && c is Behaviour b && b.enabled))
                parts.Add(Clickable(go) ? "[*]" : "[-]");
        }
        if (parts.Count > 0)
            sb.AppendLine(path + "  " + string.Join(" ", parts));
        foreach (var child in Children(go))
            Print(child, path + "/", sb);
    }

    static bool Clickable(GameObject go)
    {
        var selectable = go.GetComponent<Selectable>();
        if (selectable != null && !selectable.interactable)
            return false;
        for (var t = go.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && (!group.interactable || !group.blocksRaycasts))
                return false;
        }
        return true;
    }

    static string NameWithIndex(GameObject go)
    {
        var siblings = go.transform.parent == null ? Player.RootObjects : Children(go.transform.parent.gameObject);
        var same = siblings.Where(g => g.activeInHierarchy && g.name == go.name).ToList();
        return same.Count > 1 ? $"{go.name}#{same.IndexOf(go) + 1}" : go.name;
    }

    static IEnumerable<GameObject> Children(GameObject go)
    {
        for (int i = 0; i < go.transform.childCount; i++)
            yield return go.transform.GetChild(i).gameObject;
    }
}
