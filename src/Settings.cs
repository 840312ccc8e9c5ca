/*
 * Holds camera control settings as mutable statics. Sensitivity starts at the default constants,
 * 270 on X and 5 on Y.
 */
using UnityEngine;

public static class Settings
{
    #region DefaultSettingValues
    public const float DEFAULT_CameraRotateSensivityX = 270f;
    public const float DEFAULT_CameraRotateSensivityY = 5f;
    #endregion
    #region Settings
    public static bool xControlInversion = false;
    public static bool yControlInversion = false;
    public static Vector2 CameraRotateSensivity = new Vector2(DEFAULT_CameraRotateSensivityX, DEFAULT_CameraRotateSensivityY);
    #endregion
}
