/*
 * Static helpers for scenes and objects. IsFirstScene compares the active scene's name, ignoring
 * case, with the scene name at play-order position 0.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Service
{
    public class MiscMethodes
    {
        public static bool IsFirstScene()
        {
            string currentSceneName = SceneManager.GetActiveScene().name.ToLower();

            if (currentSceneName == Defaults.scenesNamesFromIndex[Defaults.ScenesNumberByOrder[0]].ToLower())
                return true;
            return false;
        }
        /// <summary>
        /// Keeps only objects whose runtime type equals type exactly, dropping subclasses that
        /// FindObjectsOfType would also return.
        /// </summary>
        public static T[] FindObjectsOfTypeMatch<T>(Type type) where T : MonoBehaviour
        {
            var array = UnityEngine.Object.FindObjectsOfType(type) as T[];
            var returnList = new System.Collections.Generic.List<T>();
            foreach (var item in array)
            {
                if (item.GetType() == type)
                {
                    returnList.Add(item);
                }
            }
            return returnList.ToArray();
        }

    }
}
