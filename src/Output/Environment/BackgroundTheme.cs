/*
 * Serializable list of scene objects that together make up one background theme.
 */
using System;
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Output.Environment
{
    [Serializable]
    public class BackgroundTheme
    {
        #region Public Variables

        public GameObject[] GameObjects;

        #endregion
    }
}
