/*
 * A ScriptableObject asset listing named bullet entries, each with a prefab, a sprite, a lifetime
 * of 10 seconds by default and a flag for destroying it off screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fenrirex.BulletML {

    [System.Serializable]
    public class BulletBankEntry {
        public string name;
        public GameObject prefab;
        public Sprite sprite;
        public float TimeToLiveInSeconds = 10.0f;
        public bool DestroyWhenOutOfScreen = true;
    }

    public class BulletBank : ScriptableObject {
        public List<BulletBankEntry> bullets;
    }
}
