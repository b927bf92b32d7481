/*
 * Hands out a lazily created shared WaveGenerator and builds lists of empty Wave rooms in random
 * number, each stamped with the caller's seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveGenerator {
	public static WaveGenerator instance;

	public WaveGenerator() {
	}

	public static int minRoomRange = 1;
	public static int maxRoomRange = 3;

	public static int minTschukkRoomRange = 1;
	public static int maxTschukkRoomRange = 2;

	public static WaveGenerator Instance {
		get {
			if(instance == null) {
				instance = new WaveGenerator();
			}

			return instance;
		}
	}

	public List<Wave> generateRooms(int level, List<int> waveNumbers, int roomSeed) {
		List<Wave> rooms = new List<Wave>();

		// The int Range excludes its maximum, so the defaults give 1 or 2 rooms.
		int countRooms = UnityEngine.Random.Range(minRoomRange, maxRoomRange);

		for(int i = 0; i < countRooms; i++) {
			Wave wave = new Wave();

			wave.seed = roomSeed;

			rooms.Add(wave);
		}

		return rooms;
	}

	public List<Wave> generateTschukkRoom(int difficultyNumber, int roomSeed) {
		List<Wave> rooms = new List<Wave>();

		// With the defaults 1 and 2, this always yields exactly one room.
		int countRooms = UnityEngine.Random.Range(minTschukkRoomRange, maxTschukkRoomRange);

		for(int i = 0; i < countRooms; i++) {
			Wave wave = new Wave();

			wave.seed = roomSeed;

			rooms.Add(wave);
		}

		return rooms;
	}
}
