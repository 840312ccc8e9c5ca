using UnityEngine;
using System;

using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class MainMenuInteractor : IMainMenuInteractor
{
    public IMainMenuPresenter presenter;

    protected BinaryFormatter bf;
    FileStream file;

    public void Initialize(IMainMenuPresenter presenter = null)
    {
        this.presenter = presenter;

        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        bf = new BinaryFormatter();
    }

    public void saveData(GameData data)
    {
        file = File.Open(Application.persistentDataPath + "/FileName.dat", FileMode.Create);
        bf.Serialize(file, data);
        file.Close();
    }

    public GameData loadData()
    {
        GameData data = new GameData();
        int actualVer = data.version;
        if (File.Exists(Application.persistentDataPath + "/FileName.dat"))
        {
            file = File.Open(Application.persistentDataPath + "/FileName.dat", FileMode.Open);

            try
            {
                data = (GameData)bf.Deserialize(file);
                file.Close();
            }
            catch
            {
                file.Close();
                deleteData();
            }
        }


        if ((!data.created) || (data.version != actualVer))
        {
            data = new GameData();
            Debug.Log("created new Data File", true);
            data.resetToDefaults();
        }
        else
        {
            Debug.Log("Data File ver. " + actualVer, true);
        }

        return data;
    }


    public void deleteData()
    {
        if (File.Exists(Application.persistentDataPath + "/FileName.dat"))
        {
            File.Delete(Application.persistentDataPath + "/FileName.dat");
            Debug.Log("Deleted", false);
        }
    }

}
