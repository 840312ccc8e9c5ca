/*
 * The screens the main menu can be in; the presenter's returnMenuState returns one of these.
 */
namespace MainMenu
{
    public enum MainMenuState
    {

        MainScreen,
        MarketWeapons,
        MarketCharacter,
        MarketWeaponWheel,
        WeaponDetails,
        Settings,
        Loading,
        FreeMode,
        LevelSelection,
        Briefing,
        More
    }
}
