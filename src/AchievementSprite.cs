/*
 * Maps an achievement kind to an icon name and loads the matching sprite from the resource manager
 * under "achievementIcons/". If the kind has no icon name, it loads the "ok" icon instead.
 */
using UnityEngine;

public class AchievementSprite
{
    public Sprite GetSprite(MainInGameLogic.WhatToDoAchievement _acheivement)
    {
        // The table is rebuilt on every call; DoHeadshots and KillBoss share icon "3".
        var dict = new System.Collections.Generic.Dictionary<MainInGameLogic.WhatToDoAchievement, string>()
        {
            {MainInGameLogic.WhatToDoAchievement.none,              string.Empty},
            {MainInGameLogic.WhatToDoAchievement.DoKills,           "1"},
            {MainInGameLogic.WhatToDoAchievement.CompleteLevel,     "2"},
            {MainInGameLogic.WhatToDoAchievement.CompleteLevelLessThan20Left,    "10"},
            {MainInGameLogic.WhatToDoAchievement.CompleteLevelMoreThan80Left,    "14"},
            {MainInGameLogic.WhatToDoAchievement.CompleteLevelLessThanTime,      "15"},
            {MainInGameLogic.WhatToDoAchievement.DoHeadshots,       "3"},
            {MainInGameLogic.WhatToDoAchievement.ExplodeEnemy,      "4"},
            {MainInGameLogic.WhatToDoAchievement.ExplodeCars,       "5"},
            {MainInGameLogic.WhatToDoAchievement.KillFromHide,      "7"},
            {MainInGameLogic.WhatToDoAchievement.KillWithMG,        "6"},
            {MainInGameLogic.WhatToDoAchievement.KillWithGun,       "8"},
            {MainInGameLogic.WhatToDoAchievement.KillWithRLAtOneTime,   "11"},
            {MainInGameLogic.WhatToDoAchievement.KillWithGrenadeAtOneTime,   "12"},
            {MainInGameLogic.WhatToDoAchievement.KillWithCarAtOneTime,   "13"},
            {MainInGameLogic.WhatToDoAchievement.KillBoss,   "3"}
        };

        string achievementString = string.Empty;

        // A kind missing from the table keeps the empty string, so it also falls through to "ok",
        // the same as none.
        if (dict.ContainsKey(_acheivement))
        {
            achievementString = dict[_acheivement];
        }

        if (string.IsNullOrEmpty(achievementString))
        {
            achievementString = "ok";
        }

        // For CompleteLevel the path is "achievementIcons/2"; the as cast yields null when the
        // loaded item is not a Sprite.
        return ResourceManager.instance.GetResourceItemAsObject("achievementIcons/" + achievementString) as Sprite;
    }
}
