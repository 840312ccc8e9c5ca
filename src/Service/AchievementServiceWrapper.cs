/*
 * Looks up achievement data for a level. The int overload converts a play-order number to a scene
 * name through the Defaults tables and passes it to the string overload, which returns a fresh
 * GameData.
 */
using UnityEngine.SceneManagement;

namespace Service
{
    public class AchievementServiceWrapper
    {
        public AchievementServiceWrapper()
        {

        }
        public GameData GetAchievementsForLevel(string levelName)
        {
            return new GameData();

        }
        public GameData GetAchievementsForLevel(int sceneNum)
        {
            // sceneNum is a play-order position. For example, 0 gives index 2, which gives
            // "Getto_1lvl_new".
            int sceneInArrayIndex = Defaults.ScenesNumberByOrder[sceneNum];
            var levelName = Defaults.scenesNamesFromIndex[sceneInArrayIndex];
            return GetAchievementsForLevel(levelName);

        }
    }
}
