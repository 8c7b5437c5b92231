using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of glossary terms.
/// </summary>
[CreateAssetMenu(fileName = "TermRegistry", menuName = "Game/Term Registry")]
public class TermRegistry : ScriptableObject
{
    public List<Term> terms = new();

    /// <summary>
    /// Finds a term by its English name; null when none matches.
    /// </summary>
    public Term GetTerm(string name) => terms.Find(t => t.Name[Language.En] == name);
}
