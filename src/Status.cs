using System;
using UnityEngine;

/// <summary>
/// A status asset. Each unit gets its own clone, which holds the stacks and the behaviour state.
/// </summary>
[CreateAssetMenu(fileName = "New Status", menuName = "Game/Status")]
public class Status : ScriptableObject
{
    public string guid;
    public LocalizedString Name;
    [LocalizedTextArea(3, 10)]
    public LocalizedString Description;
    public Sprite Icon;
    public StatusType Type;
    public bool isSpecial;

    /// <summary>
    /// Runtime stack count, set on the clone after it is made.
    /// </summary>
    public int Stacks { get; set; }

    /// <summary>
    /// SerializeReference lets this field hold an instance of any HardcodedStatus subclass.
    /// </summary>
    [SerializeReference]
    public HardcodedStatus HardcodedBehaviour;

    [NonSerialized]
    StatusView view;

    /// <summary>
    /// Runs on load and on every clone: a guid is created only when empty, and the behaviour's
    /// back-link is pointed at this object, so a clone's behaviour acts on the clone.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (string.IsNullOrEmpty(guid)) guid = System.Guid.NewGuid().ToString();
        if (HardcodedBehaviour != null)
        {
            HardcodedBehaviour.status = this;
        }
    }

    /// <summary>
    /// Creates the icon view under the container, or reparents the existing one.
    /// </summary>
    public StatusView CreateView(Transform parent)
    {
        if (!view)
        {
            view = Instantiate(PrefabRegistry.Instance.status, parent);
            view.Bind(this);
        }
        else
            view.transform.SetParent(parent, false);

        return view;
    }

    /// <summary>
    /// Shows the current stack count; does nothing without a view.
    /// </summary>
    public void UpdateView()
    {
        if (view) view.Refresh();
    }

    public void DestroyView()
    {
        if (view)
        {
            Destroy(view.gameObject);
            view = null;
        }
    }
}
