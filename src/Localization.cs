/*
 * A static translation table, loaded from the Localization and LocalizationInGame XML resources
 * into one dictionary. Each entry is keyed by language code plus key, lowercased. value loads the
 * table on first use and looks up the current or a given language, and init(true) rebuilds the
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public static class Localization
{

    public static bool IsInit()
    {
        return isInit;
    }

    public static void init(bool forceInit = false)
    {
        if (isInit && !forceInit)
        {
            return;
        }



        // The flag is set before parsing, so a failed load is not tried again unless forced. A
        // forced load starts from an empty table.
        isInit = true;
        _content.Clear();

        string[] names = {"Localization", "LocalizationInGame"};

        foreach (var name in names)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Resources.Load(name).ToString());
            if (xmlDoc == null)
            {
                Debug.Log("Couldnt Load Xml");
                return;
            }
            // Entries are read from the first child of the document's second top-level node.
            XmlNode localizationNode = xmlDoc.ChildNodes.Item(1).ChildNodes.Item(0);
            foreach (XmlNode language in localizationNode.ChildNodes)
            {
                if (language.LocalName == "Key")
                {
                    foreach (XmlNode item in language)
                    {
                        // The element name gives the language and the name attribute gives the
                        // key. An EN element inside a Key named Btn_Play is stored as enbtn_play.
                        string lowerTrimKey = (item.LocalName + language.Attributes.GetNamedItem("name").Value).ToLower();
                        if (_content.Keys.Contains(lowerTrimKey))
                        {
                            // After logging, Add throws for the duplicate and the rest of the load
                            // is abandoned.
                            Debug.LogError("KEY:[" + lowerTrimKey + "]in localization present");
                        }
                        _content.Add(lowerTrimKey, item.InnerText);
                    }
                }
            }
        }
    }

    public static string value(string key, string lang = "")
    {
        if (!isInit)
        {
            init();
        }

        string newVal = string.Empty;
        // Uses the same lowercasing as init, so lookups ignore case: value("btn_play", "EN") reads
        // enbtn_play.
        _content.TryGetValue(((lang != string.Empty ? lang : language) + key).ToLower(), out newVal);

        // A missing or empty translation yields a bracketed placeholder, never null.
        if (String.IsNullOrEmpty(newVal) == true)
        {
            //we can return NullText if we get no result
            return "[" + language + key + "] No Text defined";
        }
        else
        {
            return newVal;
        }
    }

    public static string language = "RU";
    static IDictionary<string, string> _content = new Dictionary<string, string>();
    static string resourceName = "Localization";

    static bool isInit = false;
    public static Action onLanguageChange = delegate { };
}
