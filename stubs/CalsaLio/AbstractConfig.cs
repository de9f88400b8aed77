// Stand-in for the game platform's config base class: a ScriptableObject known by its id.
using UnityEngine;

namespace CalsaLio.Config
{
    public abstract class AbstractConfig : ScriptableObject
    {
        public string ConfigID => GetType().Name;
    }
}
