using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class RuntimeCard
{
    public int id;
    public Card template;

    [NonSerialized] public CardView view;

    public List<RuntimeCardModifier> modifiers = new();

    /// <summary>Returns the upgraded template if a FakeUpgrade modifier is active and upgrade is available.</summary>
    public Card EffectiveTemplate
    {
        get
        {
            // Any modifier with fakeUpgrade switches to the upgraded version, but only if the card
            // has one.
            if (template.UpgradedVersion != null)
            {
                foreach (RuntimeCardModifier m in modifiers)
                    if (m.template.fakeUpgrade)
                        return template.UpgradedVersion;
            }
            return template;
        }
    }

    /// <summary>
    /// A single static counter is shared by every card, so ids are unique only until it is reset or
    /// set after a load.
    /// </summary>
    private static int nextId = 1;

    public RuntimeCard(Card template)
    {
        id = nextId++;
        this.template = template;
    }

    /// <summary>
    /// Creates a temporary RuntimeCard with id -1 that does not consume an id from
    /// the static counter. Used for display-only cards (preview, inspect) that must
    /// not advance the counter — pass temporary: true in all such call sites.
    /// </summary>
    public RuntimeCard(Card template, bool temporary)
    {
        // Temporary cards all share id -1, so -1 cannot be used to tell them apart.
        id = temporary ? -1 : nextId++;
        this.template = template;
    }

    public int GetBloodPrice()
    {
        int price = template.BloodPrice;

        // Each modifier adds its price change once per stack; the total is floored at 0, e.g. base
        // 2 with a -1 modifier at 3 stacks gives 0.
        foreach (var m in modifiers)
            price += m.BloodPriceModifier * m.stacks;

        return Mathf.Max(0, price);
    }

    public List<Keyword> GetKeywords()
    {
        List<Keyword> keywords = template.Keywords;

        IEnumerable<Keyword> added = modifiers.SelectMany(x => x.template.addedKeywords);
        IEnumerable<Keyword> removed = modifiers.SelectMany(x => x.template.removedKeywords);

        // Removals win over additions. Union also removes duplicate keywords.
        return keywords.Union(added).Except(removed).ToList();
    }

    public KeywordFlags GetKeywordFlags()
    {
        KeywordFlags flags = KeywordFlags.None;
        foreach (var k in GetKeywords())
            flags |= k.flags;
        return flags;
    }

    public void AddModifier(CardModifier template)
    {
        // Modifiers match by template reference. Adding a non-stackable modifier again does
        // nothing.
        RuntimeCardModifier existing = modifiers.Find(m => m.template == template);

        if (existing != null)
        {
            if (existing.IsStackable)
                existing.stacks++;
            else
                return;
        }
        else
        {
            modifiers.Add(new RuntimeCardModifier(template));
        }

        if (view != null)
            view.MarkDirty();
    }

    public void RemoveModifier(CardModifier template)
    {
        RuntimeCardModifier m = modifiers.Find(x => x.template == template);
        if (m == null)
            return;

        // A stackable modifier loses one stack per call and is removed only at its last stack.
        if (m.IsStackable && m.stacks > 1)
            m.stacks--;
        else
            modifiers.Remove(m);

        if (view != null)
            view.MarkDirty();
    }

    public void ClearModifiers(ModifierScope scope)
    {
        modifiers.RemoveAll(m => m.Scope == scope);
        if (view != null)
            view.MarkDirty();
    }

    public CardView CreateView(Transform parent)
    {
        CardView view = UnityEngine.GameObject.Instantiate(PrefabRegistry.Instance.card, parent);
        view.Initialize(this);
        return view;
    }

    /// <summary>
    /// Resets the internal ID counter back to 1.
    /// </summary>
    public static void ResetIdCounter() => nextId = 1;

    /// <summary>
    /// Sets the ID counter to the next free value after <paramref name="maxExistingId"/>.
    /// Call once after loading a save so that new runtime cards (enemy cards, summon cards)
    /// do not collide with persisted player card IDs.
    /// </summary>
    public static void SetIdCounter(int maxExistingId) => nextId = maxExistingId + 1;
}
