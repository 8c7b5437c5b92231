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
            case "rightclick":
                Click(arg, PointerEventData.InputButton.Right);
                break;
            case "hover":
                Hover(arg);
                break;
            case "set":
                var pathAndValue = arg.Split(' ', 2);
                Set(pathAndValue[0], pathAndValue.Length > 1 ? pathAndValue[1] : "");
                break;
            case "key":
                if (!Enum.GetNames<KeyCode>().Contains(arg, StringComparer.OrdinalIgnoreCase))
                    throw new ArgumentException($"KeyCode defines no key {arg} (e.g. Alpha1, B, Escape)");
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
                Application.Quit();
                Player.RunUntilIdle();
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
    /// down for a frame, then the click goes to the first handler up from the object. The click is
    /// refused, saying what covers the object, where Unity's event system would not send it there; the
    /// pointer then stays where it was. With no PATH the click lands on the ground: the first point of
    /// the screen where no UI object takes the pointer.
    /// </summary>
    public static void Click(string path, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        GameObject target = path == "" ? null : Find(path) ?? throw new ArgumentException($"no active object at {path}");
        GameObject cover = null, previous = hovered;
        Vector2 position = Input.mousePosition;
        // The pointer leaves what it was on before the event system looks under it.
        MoveTo(null, position);
        var data = target == null ? Ground() : Aim(target, out cover);
        if (data == null)
        {
            MoveTo(previous, position);
            throw new ArgumentException(target == null ? "no point of the screen is free of UI objects"
                : cover == target ? $"{path} takes no pointer" : $"{path} is covered by {PathOf(cover)}");
        }
        MoveTo(target, data.position);
        Input.SimulateMouseButtonDown((int)button);
        Player.RunFrame();
        if (target == null)
            return;
        data.button = button;
        data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
        ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// A pointer on the first point of a 10 x 10 grid over the screen where no raycast hits; else null.
    /// </summary>
    static PointerEventData Ground()
    {
        for (float y = 0.95f; y > 0f; y -= 0.1f)
            for (float x = 0.05f; x < 1f; x += 0.1f)
            {
                var hits = new List<RaycastResult>();
                var data = new PointerEventData(EventSystem.current) { position = new Vector2(UnityEngine.Screen.width * x, UnityEngine.Screen.height * y) };
                EventSystem.current.RaycastAll(data, hits);
                if (hits.Count == 0)
                    return data;
            }
        return null;
    }

    /// <summary>
    /// Sets the control at PATH as the player's input does, raising its change event: a slider's value,
    /// a dropdown's option (by its text or index) or an input field's text.
    /// </summary>
    public static void Set(string path, string value)
    {
        var control = (Find(path) ?? throw new ArgumentException($"no active object at {path}")).GetComponent<Selectable>();
        if (control == null || !control.IsInteractable())
            throw new ArgumentException($"{path} takes no input");
        switch (control)
        {
            case Slider slider:
                slider.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                break;
            case TMP_Dropdown dropdown:
                int index = dropdown.options.FindIndex(o => o.text == value);
                if (index < 0 && (!int.TryParse(value, out index) || index < 0 || index >= dropdown.options.Count))
                    throw new ArgumentException($"{path} has no option {value}");
                dropdown.value = index;
                break;
            case TMP_InputField field:
                field.text = value;
                break;
            default:
                throw new ArgumentException($"{path} is no slider, dropdown or input field");
        }
    }

    /// <summary>
    /// Moves the pointer onto the active object at PATH (leaving the one it was on).
    /// </summary>
    public static void Hover(string path)
    {
        var target = Find(path) ?? throw new ArgumentException($"no active object at {path}");
        MoveTo(target, Pointer(target).position);
    }

    /// <summary>
    /// Moves the pointer to the position on the target (null: on no object), leaving the one it was on.
    /// </summary>
    static void MoveTo(GameObject target, Vector2 position)
    {
        Input.SetMousePosition(position);
        if (hovered == target)
            return;
        var data = new PointerEventData(EventSystem.current) { position = position };
        if (hovered != null)
            ExecuteEvents.ExecuteHierarchy(hovered, data, ExecuteEvents.pointerExitHandler);
        hovered = target;
        data.pointerEnter = target;
        if (target != null)
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
    }

    /// <summary>
    /// A pointer where a click reaches the object as Unity's event system finds it: the first of the
    /// object's centre and quarter points where the topmost raycast hit (EventSystem.RaycastAll) is the
    /// object or inside it; the centre when nothing up from the object handles clicks (a bare area takes
    /// the press wherever it lies). Else null, and cover is the topmost hit at the centre (the object
    /// itself when nothing there takes the pointer).
    /// </summary>
    static PointerEventData Aim(GameObject target, out GameObject cover)
    {
        cover = null;
        if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) == null)
            return Pointer(target);
        foreach (var (x, y) in new[] { (0.5f, 0.5f), (0.25f, 0.25f), (0.75f, 0.25f), (0.25f, 0.75f), (0.75f, 0.75f) })
        {
            var data = Pointer(target, x, y);
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, hits);
            var top = hits.Select(h => h.gameObject).FirstOrDefault(hit => !SetApart(hit, target));
            if (top != null && top.transform.IsChildOf(target.transform))
                return data;
            cover ??= top ?? target;
        }
        return null;
    }

    /// <summary>
    /// True when the hit overlaps the object only because the stand-in lays out no layout groups: their
    /// nearest common ancestor, other than the object itself, carries one that lays out the hit's branch.
    /// </summary>
    static bool SetApart(GameObject hit, GameObject target)
    {
        Transform branch = null, ancestor = hit.transform;
        while (ancestor != null && !target.transform.IsChildOf(ancestor))
            (branch, ancestor) = (ancestor, ancestor.parent);
        return ancestor != null && ancestor != target.transform && ancestor.GetComponent<LayoutGroup>() != null
            && !(branch != null && branch.GetComponent<LayoutElement>() is { ignoreLayout: true });
    }

    /// <summary>
    /// The object's path as the screen prints it.
    /// </summary>
    static string PathOf(GameObject go)
    {
        return (go.transform.parent == null ? "" : PathOf(go.transform.parent.gameObject) + "/") + NameWithIndex(go);
    }

    /// <summary>
    /// A pointer on the object, at the centre or at another fraction of its rect.
    /// </summary>
    static PointerEventData Pointer(GameObject target, float x = 0.5f, float y = 0.5f)
    {
        var point = target.transform.position;
        if (target.transform is RectTransform rect)
        {
            var r = rect.rect;
            point = rect.TransformPoint(new Vector3(r.x + r.width * x, r.y + r.height * y, 0f));
        }
        return new PointerEventData(EventSystem.current) { position = point };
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
    /// The screen: one line per active object that shows text, a picture or a control's value (a dropdown's
    /// options, an input field's text) or takes a click, with its path.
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
                parts.Add($"<{dropdown.options[dropdown.value].text}> options: " + string.Join(" | ", dropdown.options.Select(o => o.text)));
            var field = go.GetComponent<TMP_InputField>();
            if (field != null)
                parts.Add("input \"" + field.text.Replace("\n", " / ") + "\"");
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
        if (selectable != null && !selectable.interactable || Aim(go, out _) == null)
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
