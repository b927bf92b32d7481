/*
 * Loads active-item hint texts once from an XML text asset bundled under Resources, and hands out
 * a random localized one. The Config getter builds the singleton on first access, so callers never
 * need to call Init themselves.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class GeneralConfig
{
    private static GeneralConfig _config;

    public static GeneralConfig Config
    {
        get
        {
            if (_config == null)
            {
                Init();
            }
            return _config;
        }
        private set { _config = value; }
    }

    public List<string> ActiveItemHintTxts { get; private set; }

    public string GetActiveItemHintTxt()
    {
        // Random.Range with int bounds excludes the upper bound, so every entry can be picked. The
        // list needs at least one hint text, and the chosen string goes through I18N.Instance.Get
        // before it is returned.
        return I18N.Instance.Get(ActiveItemHintTxts[Random.Range(0, ActiveItemHintTxts.Count)]);
    }

    public static void Init()
    {
        var txtFile = Resources.Load("Config/General") as TextAsset;

        var xmlDoc = new XmlDocument();
        // A null resolver keeps the parser from fetching external entities or DTDs referenced by
        // the file.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(txtFile.text);

        // Calling Init again replaces the singleton with a freshly parsed instance.
        Config = new GeneralConfig();
        Config.ActiveItemHintTxts = GetActiveItemHintTxts(xmlDoc);
    }

    private static List<string> GetActiveItemHintTxts(XmlDocument xmlDoc)
    {
        var hintTxts = new List<string>();

        // Only direct children named text of each activeitem element count, and they are kept in
        // document order; deeper or differently named nodes are skipped.
        var activeitemNodes = xmlDoc.GetElementsByTagName("activeitem");
        for (int i = 0; i < activeitemNodes.Count; i++)
        {
            var childNodes = activeitemNodes[i].ChildNodes;
            for (int j = 0; j < childNodes.Count; j++)
            {
                if (childNodes[j].Name == "text")
                {
                    hintTxts.Add(childNodes[j].InnerText);
                }
            }
        }

        return hintTxts;
    }
}
