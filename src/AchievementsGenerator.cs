/*
 * Fills a GameData with per-level objectives in two forms. getLevelAchievements registers three
 * objective kinds for each of the string keys "level1" to "level8", each marked false.
 * getAchievements rebuilds the active target list for the mission picked by getLevelIndex. The two
 * tables describe the same missions offset by one: index 2 carries the objectives of "level1" and
 * the Mission1 labels, and so on up to index 9 and "level8". Changing a mission's objectives means
 * editing both methods so the kinds stay in step.
 */
using UnityEngine;

public static class AchievementsGenerator
{
	/// <summary>
	/// Adds exactly three objectives per level, with CompleteLevel first in every case and each one
	/// starting at false. It only adds entries and clears nothing, so calling it again on the same
	/// data repeats the Add calls on collections that already hold these keys.
	/// </summary>
	public static void getLevelAchievements(GameData data) {
		data.levels ["level1"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevel, false);
		data.levels ["level1"].objectives.Add (MainInGameLogic.WhatToDoAchievement.KillFromHide, false);
		data.levels ["level1"].objectives.Add (MainInGameLogic.WhatToDoAchievement.DoKills, false);

		data.levels ["level2"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevel, false);
		data.levels ["level2"].objectives.Add (MainInGameLogic.WhatToDoAchievement.ExplodeEnemy, false);
		data.levels ["level2"].objectives.Add (MainInGameLogic.WhatToDoAchievement.DoHeadshots, false);

		data.levels ["level3"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevel, false);
		data.levels ["level3"].objectives.Add (MainInGameLogic.WhatToDoAchievement.ExplodeEnemy, false);
		data.levels ["level3"].objectives.Add (MainInGameLogic.WhatToDoAchievement.KillFromHide, false);

		data.levels ["level4"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevel, false);
		data.levels ["level4"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevelLessThan20Left, false);
		data.levels ["level4"].objectives.Add (MainInGameLogic.WhatToDoAchievement.DoHeadshots, false);

		data.levels ["level5"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevel, false);
		data.levels ["level5"].objectives.Add (MainInGameLogic.WhatToDoAchievement.DoKills, false);
		data.levels ["level5"].objectives.Add (MainInGameLogic.WhatToDoAchievement.ExplodeEnemy, false);

		data.levels ["level6"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevel, false);
		data.levels ["level6"].objectives.Add (MainInGameLogic.WhatToDoAchievement.KillWithGrenadeAtOneTime, false);
		data.levels ["level6"].objectives.Add (MainInGameLogic.WhatToDoAchievement.KillWithGun, false);

		data.levels ["level7"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevel, false);
		data.levels ["level7"].objectives.Add (MainInGameLogic.WhatToDoAchievement.DoHeadshots, false);
		data.levels ["level7"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevelMoreThan80Left, false);

		data.levels ["level8"].objectives.Add (MainInGameLogic.WhatToDoAchievement.CompleteLevel, false);
		data.levels ["level8"].objectives.Add (MainInGameLogic.WhatToDoAchievement.KillFromHide, false);
		data.levels ["level8"].objectives.Add (MainInGameLogic.WhatToDoAchievement.KillBoss, false);
	}

	/// <summary>
	/// Resets the achievement list and the completion bonus, then adds the three targets of the
	/// current mission. Each call passes the objective kind, the count needed as a float, a
	/// localized label, an integer that differs per objective, and a final 10 that is the same
	/// throughout.
	/// </summary>
	public static void getAchievements(GameData data)
	{
		// Clearing first keeps targets from an earlier mission from piling up. For an index
		// outside 2 to 9 the list stays empty after this call, and only the bonus below is set.
		data.ClearAchievements ();
		data.bonusLevelComplete = 1500;
		// Index 2 pairs with the "level1" objectives. For example, KillFromHide needs 3 and
		// DoKills needs 7 here, matching the kinds added for "level1" above.
		if (data.getLevelIndex () == 2) {
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevel, 1f, GetLocalizedLabel.getLabel ("CompleteTheMission"),1000,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.KillFromHide, 3f, GetLocalizedLabel.getLabel ("Mission1_obj1"),1000,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.DoKills, 7f, GetLocalizedLabel.getLabel ("Mission1_obj2"),1500,10);
		}

		if (data.getLevelIndex () == 3) {
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevel, 1f, GetLocalizedLabel.getLabel ("CompleteTheMission"),1000,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.ExplodeEnemy, 2f, GetLocalizedLabel.getLabel ("Mission2_obj1"),1500,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.DoHeadshots, 4f, GetLocalizedLabel.getLabel ("Mission2_obj2"),1500,10);
		}

		if (data.getLevelIndex () == 4) {
			
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevel, 1f, GetLocalizedLabel.getLabel ("CompleteTheMission"),1000,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.ExplodeEnemy, 4f, GetLocalizedLabel.getLabel ("Mission3_obj1"),2500,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.KillFromHide, 12f, GetLocalizedLabel.getLabel ("Mission3_obj2"),2000,10);
		}

		if (data.getLevelIndex () == 5) {
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevel, 1f, GetLocalizedLabel.getLabel ("CompleteTheMission"),1500,10);
			// Conditions that either happen or not, such as finishing with a limit on what is
			// left, use a count of 1f like CompleteLevel.
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevelLessThan20Left, 1f, GetLocalizedLabel.getLabel ("Mission4_obj1"),2000,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.DoHeadshots, 8f, GetLocalizedLabel.getLabel ("Mission4_obj2"),2000,10);
		}

		if (data.getLevelIndex () == 6) {
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevel, 1f, GetLocalizedLabel.getLabel ("CompleteTheMission"),1500,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.DoKills, 15f, GetLocalizedLabel.getLabel ("Mission5_obj1"),2000,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.ExplodeEnemy, 6f, GetLocalizedLabel.getLabel ("Mission5_obj2"),2500,10);
		}

		if (data.getLevelIndex () == 7) {
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevel, 1f, GetLocalizedLabel.getLabel ("CompleteTheMission"),1500,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.KillWithGrenadeAtOneTime, 4f, GetLocalizedLabel.getLabel ("Mission6_obj1"),3000,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.KillWithGun, 20f, GetLocalizedLabel.getLabel ("Mission6_obj2"),1500,10);
		}
		if (data.getLevelIndex () == 8) {
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevel, 1f, GetLocalizedLabel.getLabel ("CompleteTheMission"),1500,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.DoHeadshots, 15f, GetLocalizedLabel.getLabel ("Mission7_obj1"),1500,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevelMoreThan80Left, 1f, GetLocalizedLabel.getLabel ("Mission7_obj2"),4000,10);
		}

		if (data.getLevelIndex () == 9) {
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.CompleteLevel, 1f, GetLocalizedLabel.getLabel ("CompleteTheMission"),2000,10);
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.KillFromHide, 20f, GetLocalizedLabel.getLabel ("Mission8_obj1"),2000,10);
			// The last mission's list pairs with "level8", and its KillBoss target of 1 is the
			// only boss objective in either table.
			data.AddTargetAchievement (MainInGameLogic.WhatToDoAchievement.KillBoss, 1f, GetLocalizedLabel.getLabel ("Mission8_obj2"),4000,10);
		}
	}
}
