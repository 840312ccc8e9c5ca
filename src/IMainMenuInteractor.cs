/// <summary>
/// Data access for the main menu: it is bound to a presenter and saves and loads GameData.
/// </summary>
public interface IMainMenuInteractor{
    void Initialize(IMainMenuPresenter presenter);
    void saveData(GameData data);
    GameData loadData();
}
