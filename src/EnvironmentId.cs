/*
 * Gives a GameObject a GUID string, generated in the editor whenever the field is empty.
 */
using System;
using UnityEngine;

public class EnvironmentId : MonoBehaviour
{
    public string guid;

    private void OnValidate()
    {
        if (string.IsNullOrEmpty(guid))
        {
            guid = Guid.NewGuid().ToString();
        }
    }
}
