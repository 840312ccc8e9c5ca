/*
 * Saves and loads GameData as a binary-formatted FileName.dat under
 * Application.persistentDataPath. Initialize must run first: it stores the presenter, sets the
 * Mono reflection serializer variable and creates the formatter with a binder that limits which
 * types a load may name. loadData returns the stored data only when it reads cleanly, is marked
 * created and has the same version as a fresh GameData. A read failure deletes the file, and any
 * rejected data is replaced by a new GameData reset to defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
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

        // Set before the formatter is built so Mono's BinaryFormatter uses its reflection-based
        // serializer.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        bf = new BinaryFormatter();
        bf.Binder = new SaveBinder();
    }

    /// <summary>
    /// Lets the save file name only GameData and the types its fields hold; any other type stops
    /// the load, which then falls back to a new save.
    /// </summary>
    sealed class SaveBinder : SerializationBinder
    {
        static readonly HashSet<Type> saveTypes = new HashSet<Type>
        {
            typeof(GameData), typeof(GameData.XP), typeof(GameData.Weapon), typeof(GameData.Level),
            typeof(MainInGameLogic.WhatToDoAchievement), typeof(List<string>),
            typeof(Dictionary<string, GameData.Weapon>), typeof(KeyValuePair<string, GameData.Weapon>),
            typeof(Dictionary<string, GameData.Level>), typeof(KeyValuePair<string, GameData.Level>),
            typeof(Dictionary<MainInGameLogic.WhatToDoAchievement, bool>), typeof(KeyValuePair<MainInGameLogic.WhatToDoAchievement, bool>),
            typeof(Dictionary<MainInGameLogic.WhatToDoAchievement, float>), typeof(KeyValuePair<MainInGameLogic.WhatToDoAchievement, float>),
            typeof(Dictionary<MainInGameLogic.WhatToDoAchievement, string>), typeof(KeyValuePair<MainInGameLogic.WhatToDoAchievement, string>),
            typeof(Dictionary<MainInGameLogic.WhatToDoAchievement, int>), typeof(KeyValuePair<MainInGameLogic.WhatToDoAchievement, int>),
            // The comparers the dictionaries write: string keys name GenericEqualityComparer<string>.
            typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1").MakeGenericType(typeof(string)),
            EqualityComparer<MainInGameLogic.WhatToDoAchievement>.Default.GetType()
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the assembly-qualified name; an unresolved or unlisted type throws, which
            // loadData catches and treats as a corrupt save.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !saveTypes.Contains(type))
                throw new SerializationException("Type not allowed in the save: " + typeName);
            return type;
        }
    }

    public void saveData(GameData data)
    {
        // FileMode.Create truncates an existing save, and the finally block closes the stream even
        // when serialization throws.
        file = File.Open(Application.persistentDataPath + "/FileName.dat", FileMode.Create);
        try
        {
            bf.Serialize(file, data);
        }
        finally
        {
            file.Close();
        }
    }

    public GameData loadData()
    {
        GameData data = new GameData();
        // The version a freshly built GameData carries is taken as the current one.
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
                // After a failed read the file is deleted and data keeps the freshly built
                // instance.
                deleteData();
            }
        }


        // A save with version 3 when the current one is 4 is discarded for defaults; the file
        // itself is not rewritten here.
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
        // Does nothing when no save file exists.
        if (File.Exists(Application.persistentDataPath + "/FileName.dat"))
        {
            File.Delete(Application.persistentDataPath + "/FileName.dat");
            Debug.Log("Deleted", false);
        }
    }

}
