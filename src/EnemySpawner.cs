/*
 * Fills object pools for BulletML bullets. PoolBullets parses a pattern's XML, finds the bank
 * prefab for each bullet element's label and creates a pool of 20 for it.
 */
using UnityEngine;
using System.Xml;
using Fenrirex.BulletML;

public class EnemySpawner {
    
    public EnemySpawner() {}

    public void PoolBullets(TextAsset bulletPattern) {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(bulletPattern.text);
        BulletManagerScript bulletManager = BulletManagerScript.Instance;
        XmlNodeList bulletNodes = xmlDoc.GetElementsByTagName("bullet");
        BulletBankEntry bulletPrefabEntry;
        foreach (XmlNode bulletNode in bulletNodes) {
            // Each bullet element needs a label attribute; without one, GetNamedItem returns null
            // and the Value read throws.
            bulletPrefabEntry = bulletManager.GetBulletPrefabFromBank(bulletNode.Attributes.GetNamedItem("label").Value);
            bulletPrefabEntry.prefab.CreatePool(20);
        }
    }
}
