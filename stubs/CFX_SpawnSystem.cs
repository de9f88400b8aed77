// Small replacement for the Cartoon FX spawn pool: reuses the inactive instances it made of a
// source, or makes a new one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CFX_SpawnSystem
{
    private static readonly Dictionary<GameObject, List<GameObject>> instances =
        new Dictionary<GameObject, List<GameObject>>();

    public static GameObject GetNextObject(GameObject source, bool activate = true)
    {
        if (!instances.TryGetValue(source, out var made))
            instances[source] = made = new List<GameObject>();

        var instance = made.FirstOrDefault(go => go != null && !go.activeSelf);
        if (instance == null)
        {
            instance = Object.Instantiate(source);
            made.Add(instance);
        }

        if (activate)
            instance.SetActive(true);
        return instance;
    }
}
