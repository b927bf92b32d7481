/*
 * Holds the sprite frames of the effect atlases. loadAllAtlanten loads them from Resources
 * (GameController calls it when the game scene starts); Filter picks one animation's frames by
 * name prefix in frame order, e.g. "explosion_2_" gives explosion_2_1, explosion_2_2 and so on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AtlasHolder {
	private static AtlasHolder instance;

	public static AtlasHolder Instance {
		get {
			if(instance == null) {
				instance = new AtlasHolder();
			}
			return instance;
		}
	}

	public Sprite[] allExplosionPngs;

	public void loadAllAtlanten() {
		allExplosionPngs = Resources.LoadAll<Sprite>("Graphics/Explosions");
	}

	public Sprite[] Filter(Sprite[] all, string prefix) {
		List<Sprite> frames = new List<Sprite>();
		for(int i = 0; i < all.Length; i++) {
			if(all[i].name.StartsWith(prefix, StringComparison.Ordinal)) {
				frames.Add(all[i]);
			}
		}
		frames.Sort((a, b) => FrameNumber(a, prefix).CompareTo(FrameNumber(b, prefix)));
		return frames.ToArray();
	}

	private int FrameNumber(Sprite frame, string prefix) {
		return Convert.ToInt32(frame.name.Substring(prefix.Length));
	}
}
