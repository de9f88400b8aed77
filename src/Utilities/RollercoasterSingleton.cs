/*
 * Lazily finds the single active T in the scene and caches it on the first successful lookup. With
 * none it logs a message and returns null without caching, so later calls search again. With
 * several it logs an error and returns the first one found, again without caching, so every call
 * repeats the search.
 */
using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Utilities
{
    public class RollercoasterSingleton<T> : MonoBehaviour where T : Component
    {
        private static T mInstance;

        public static T GetInstance()
        {
            if (mInstance != null)
                return mInstance;

            // Find all game objects in the scene with the specified type
            var gameObjects = FindObjectsOfType<T>();

            if (gameObjects.Length == 0)
            {
                Debug.Log("Cant find object in scene");
                return null;
            }
            else if (gameObjects.Length == 1)
            {
                mInstance = gameObjects[0];
                return mInstance;
            }
            else
            {
                var res = gameObjects[0];
                Debug.LogError("More than 1 instance of singleton class: " + res.GetComponent<T>().GetType());

                return res;
            }
        }
    }
}
