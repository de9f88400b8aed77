/*
 * Caches the layer indices for the Path and Destroyed layers; NameToLayer returns -1 for an
 * undefined name.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Utilities
{
    public static class LayersManager
    {
        public static readonly int Path = LayerMask.NameToLayer("Path");
        public static readonly int Destroyed = LayerMask.NameToLayer("Destroyed");
    }
}
