/*
 * Loads translated UI strings from text files under Resources/I18N and looks them up by key. The
 * singleton is built on first access and reads the English file into a fallback table, while
 * SetLanguage fills the current table from the chosen file. Get tries the current table, then the
 * fallback, and returns the text in upper case.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;



public class I18N
{
    private static I18N _instance;
    private Dictionary<string, string> fields = new Dictionary<string, string>();
    private Dictionary<string, string> fallBackFields = new Dictionary<string, string>();

    private I18N()
    {
        LoadFallBackLanguage();
    }

    /// <summary>
    /// Returns an instance of this singleton.
    /// It will default to loading the english "en" language.
    /// </summary>
    public static I18N Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new I18N();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }


    /// <summary>
    /// Changes the current language to which to display
    /// </summary>
    /// <param name="language">Name of the language file to load.
    /// If no such file exists, the english "en" file is loaded.
    /// </param>
    public void SetLanguage(string language)
    {

        LoadLanguage(language);
    }

    /// <summary>
    /// Reads the standard text file and properly loads it into memory.
    /// </summary>
    private void LoadLanguage(string lang)
    {
        fields.Clear();

        // An unknown language loads the English file instead.
        TextAsset txt = Resources.Load<TextAsset>("I18N/" + lang);
        string fileEntries = String.Empty;

        if (txt == null)
        {
            txt = Resources.Load<TextAsset>("I18N/en");
        }

        fileEntries = txt.text;

        // Every line that contains = and does not start with # becomes an entry. The key is
        // everything before the first =, and the value is everything after it, with the two
        // characters \n turned into a newline. For example, TITLE=Hi\nAll gives key TITLE and
        // value Hi, newline, All. Keys are not trimmed, and a repeated key makes Dictionary.Add
        // throw.
        string[] entryArray = fileEntries.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
        for (int i = 0; i < entryArray.Length; i++)
        {
            if (entryArray[i].IndexOf("=") >= 0 && !entryArray[i].StartsWith("#"))
            {
                string key = entryArray[i].Substring(0, entryArray[i].IndexOf("="));
                string value = entryArray[i].Substring(entryArray[i].IndexOf("=") + 1, entryArray[i].Length - (entryArray[i].IndexOf("=") + 1)).Replace("\\n", Environment.NewLine);
                fields.Add(key, value);
            }
        }
    }

    private void LoadFallBackLanguage()
    {
        fallBackFields.Clear();

        TextAsset txt = Resources.Load<TextAsset>("I18N/en");
        string fileEntries = String.Empty;

        fileEntries = txt.text;

        string[] entryArray = fileEntries.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
        for (int i = 0; i < entryArray.Length; i++)
        {
            if (entryArray[i].IndexOf("=") >= 0 && !entryArray[i].StartsWith("#"))
            {
                string key = entryArray[i].Substring(0, entryArray[i].IndexOf("="));
                string value = entryArray[i].Substring(entryArray[i].IndexOf("=") + 1, entryArray[i].Length - (entryArray[i].IndexOf("=") + 1)).Replace("\\n", Environment.NewLine);
                fallBackFields.Add(key, value);
            }
        }
    }


    /// <summary>
    /// Returns the specified language text as loaded from the dictionary file(s).
    /// </summary>
    /// <param name="key">Key of the language item to retrieve.</param>
    public string Get(string key, string[] parameters)
    {
        // Formats the upper-cased text with parameters as {0}, {1} and so on. A placeholder beyond
        // the length of the array throws FormatException.
        return string.Format(this.Get(key), parameters);
    }

    public string Get(string key)
    {
        try
        {
            // Until SetLanguage is called the current table is empty, so every key is answered
            // from the English fallback.
            return fields[key].ToUpper();
        }
        catch (KeyNotFoundException e)
        {
            try
            {
                return fallBackFields[key].ToUpper();
            }
            catch (KeyNotFoundException e2)
            {
                return "KEY_NOT_FOUND (" + key + ")";
            }
        }
    }

    public string Get(string key, bool returnKey)
    {
        try
        {
            return fields[key].ToUpper();
        }
        catch (KeyNotFoundException e)
        {
            try
            {
                return fallBackFields[key].ToUpper();
            }
            catch (KeyNotFoundException e2)
            {
                return returnKey ? key : "KEY_NOT_FOUND (" + key + ")";
            }
        }
    }

    /// <summary>
    /// Uses the Text's current content as the key and replaces it with the translation. A second
    /// call would look up the translated text as a key.
    /// </summary>
    public void LoadTextfield(Text txt)
    {
        if (txt)
        {
            txt.text = Get(txt.text);
        }
    }
}
