/*
 * Turns one XML level resource into a WaveConfig. GenerateWave builds the resource path and loads
 * the text. CreateEnemyWave walks each enemy element, rolls its spawn chance and expands it into
 * repeated copies. createEnemyMovement then builds each copy's EnemyConfig with its offset path,
 * lasers and shot pattern. In god mode, enemy and missile health are lowered to small fixed
 * values. The two virtual prefix methods let a subclass choose where level and shot-pattern
 * resources are loaded from.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class WaveConfigMaker {
	public WaveConfigMaker() {
	}

	/// <summary>
	/// The path is prefix + difficulty folder + "/level" + number, so number 3 ends in
	/// "easy/level3". No separator is added after the prefix. The resource must exist as a
	/// TextAsset, or reading its text below fails.
	/// </summary>
	public WaveConfig GenerateWave(int number, int difficulty, bool godMode) {
		string path = getFilePrefix() + getDifficultyPath(difficulty) + "/level" + number;
		TextAsset asset = Resources.Load(path) as TextAsset;

		return CreateEnemyWave(asset, godMode);
    }

	private WaveConfig CreateEnemyWave(TextAsset enemyConfig, bool godMode) {
		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// A null resolver stops the parser from fetching external DTDs or entities while loading.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(enemyConfig.text); // load the file.

		// This matches enemies elements at any depth, and the children of every match are read.
		XmlNodeList enemiesNodes = xmlDoc.GetElementsByTagName("enemies"); // list of the enemies nodes.

		List<EnemyConfig> enemies = new List<EnemyConfig>();

		foreach (XmlNode enemiesNode in enemiesNodes) {
			XmlNodeList enemyNodeList = enemiesNode.ChildNodes;

			foreach (XmlLinkedNode enemyNode in enemyNodeList) {
				XmlAttributeCollection enemyAttributes = enemyNode.Attributes;

				// Comment and text children are XmlLinkedNodes too but have no attributes, so they
				// are skipped here.
				if(enemyAttributes == null) {
					continue;
				}
				int spawnPercentChance = 100;

				if(null != enemyAttributes.GetNamedItem("spawnPercentChance")) {
					spawnPercentChance = Convert.ToInt16(enemyAttributes.GetNamedItem("spawnPercentChance").Value);
				}

				// Random.Range with ints excludes its upper bound, so the roll is 1 to 99 and the
				// enemy is kept when roll < chance. A chance of 100 always spawns, 50 spawns on 49
				// of 99 rolls, and 1 or less never spawns. The roll is made once per element, so
				// all its repeated copies spawn or none do.
				if(UnityEngine.Random.Range(1, 100) >= spawnPercentChance) {
					continue;
				}

				int firstRepeatTimes = 1;
				float firstXModifier = 0;
				float firstYModifier = 0;

				// The x and y modifiers are read only when repeatTimes is given; otherwise both
				// offsets stay 0.
				if(null != enemyAttributes.GetNamedItem("repeatTimes")) {
					firstRepeatTimes = Convert.ToInt16(enemyAttributes.GetNamedItem("repeatTimes").Value);

					if(null != enemyAttributes.GetNamedItem("xModifier")) {
						firstXModifier = Convert.ToSingle(enemyAttributes.GetNamedItem("xModifier").Value, CultureInfo.InvariantCulture);
					}

					if(null != enemyAttributes.GetNamedItem("yModifier")) {
						firstYModifier = Convert.ToSingle(enemyAttributes.GetNamedItem("yModifier").Value, CultureInfo.InvariantCulture);
					}
				}

				int secondRepeatTimes = 1;
                float secondXModifier = 0;
                float secondYModifier = 0;

				if(null != enemyAttributes.GetNamedItem("secondRepeatTimes")) {
					secondRepeatTimes = Convert.ToInt16(enemyAttributes.GetNamedItem("secondRepeatTimes").Value);

					if(null != enemyAttributes.GetNamedItem("secondXModifier")) {
						secondXModifier = Convert.ToSingle(enemyAttributes.GetNamedItem("secondXModifier").Value, CultureInfo.InvariantCulture);
					}

					if(null != enemyAttributes.GetNamedItem("secondYModifier")) {
						secondYModifier = Convert.ToSingle(enemyAttributes.GetNamedItem("secondYModifier").Value, CultureInfo.InvariantCulture);
					}
				}

				// Each element yields firstRepeatTimes × secondRepeatTimes configs, so 3 and 2
				// give 6. Each config is rebuilt from the XML with its own counters i and j, so
				// its positions can be offset.
				for(int i = 0; i < firstRepeatTimes; i++) {
					for(int j = 0; j < secondRepeatTimes; j++) {
						enemies.Add(createEnemyMovement(enemyNode, enemyAttributes, i, firstXModifier, firstYModifier, j, secondXModifier, secondYModifier, godMode));
					}
				}
			}
		}
		
		return new WaveConfig(enemies, null);
	}

	/// <summary>
	/// The id, name and health attributes must be present; a missing one makes GetNamedItem return
	/// null and the Value read throws. Numbers go through Convert.ToInt16 or ToSingle and booleans
	/// through Convert.ToBoolean, which throw on text they cannot parse.
	/// </summary>
	private EnemyConfig createEnemyMovement(XmlLinkedNode enemyNode, XmlAttributeCollection enemyAttributes, int firstCounter, float xModifier, float yModifier, int secondCounter, float secondXModifier, float secondYModifier, bool godMode) {
		EnemyConfig enemyConfig = new EnemyConfig(Convert.ToInt16(enemyAttributes.GetNamedItem("id").Value));

		string type = "MinionBase";
		if (enemyAttributes.GetNamedItem("type") != null) {
			type = enemyAttributes.GetNamedItem("type").Value;
		}

		if (enemyAttributes.GetNamedItem("flyInCurves") != null) {
			enemyConfig.flyInCurves = Convert.ToBoolean(enemyAttributes.GetNamedItem("flyInCurves").Value);
		}

		if (enemyAttributes.GetNamedItem("respawnatstart") != null) {
			enemyConfig.respawnatstart = Convert.ToBoolean(enemyAttributes.GetNamedItem("respawnatstart").Value);
		}

		if (enemyAttributes.GetNamedItem("missileEverySeconds") != null) {
			enemyConfig.missileEverySecond = Convert.ToSingle(enemyAttributes.GetNamedItem("missileEverySeconds").Value, CultureInfo.InvariantCulture);
		}

		if (enemyAttributes.GetNamedItem("missileHealth") != null) {
			enemyConfig.missileHealth = Convert.ToSingle(enemyAttributes.GetNamedItem("missileHealth").Value, CultureInfo.InvariantCulture);

			// God mode overrides missileHealth only when the attribute is present; otherwise the
			// -1 default stays.
			if(godMode) {
				enemyConfig.missileHealth = 0.1f;
			}
		}

		if (enemyAttributes.GetNamedItem("restartAtIndex") != null) {
			enemyConfig.restartAtIndex = Convert.ToInt16(enemyAttributes.GetNamedItem("restartAtIndex").Value);
		}

		if (enemyAttributes.GetNamedItem("shootsAtPosition") != null) {
			enemyConfig.shootsAtPosition = Convert.ToBoolean(enemyAttributes.GetNamedItem("shootsAtPosition").Value);
		}

		if (enemyAttributes.GetNamedItem("count4Subwave") != null) {
			enemyConfig.count4Subwave = Convert.ToInt16(enemyAttributes.GetNamedItem("count4Subwave").Value);
		}

		if(enemyAttributes.GetNamedItem("subwave") != null) {
			enemyConfig.subwave = Convert.ToInt16(enemyAttributes.GetNamedItem("subwave").Value);
		} else {
			enemyConfig.subwave = 1;
		}

		if(enemyAttributes.GetNamedItem("boss") != null) {
			enemyConfig.IsBoss = Convert.ToBoolean(enemyAttributes.GetNamedItem("boss").Value);
		}

		if (enemyAttributes.GetNamedItem("introImageIndex") != null) {
			enemyConfig.introImageIndex = Convert.ToInt16(enemyAttributes.GetNamedItem("introImageIndex").Value);
		}

		enemyConfig.type = type;
		enemyConfig.name = enemyAttributes.GetNamedItem("name").Value;
		enemyConfig.displayName = I18N.Instance.Get("stars." + enemyConfig.name);
		enemyConfig.health = Convert.ToSingle(enemyAttributes.GetNamedItem("health").Value, CultureInfo.InvariantCulture);

		// God mode replaces the parsed health: bosses get 10, everything else 0.1.
		if(godMode) {
			if(enemyConfig.IsBoss) {
				enemyConfig.health = 10;
			} else { 
				enemyConfig.health = 0.1f;
			}
		}

		enemyConfig.shootDelay = 0;

		if(null != enemyAttributes.GetNamedItem("resurrectTimes")) {
			enemyConfig.resurrectTimes = Convert.ToInt16(enemyAttributes.GetNamedItem("resurrectTimes").Value);
		}

		if(null != enemyAttributes.GetNamedItem("shootDelay")) {
			enemyConfig.shootDelay = Convert.ToSingle(enemyAttributes.GetNamedItem("shootDelay").Value, CultureInfo.InvariantCulture);
		}

		if(null != enemyAttributes.GetNamedItem("delayStart")) {
			enemyConfig.delayStart = Convert.ToSingle(enemyAttributes.GetNamedItem("delayStart").Value, CultureInfo.InvariantCulture);
		}

		if(null != enemyAttributes.GetNamedItem("delayRestart")) {
			enemyConfig.delayRestart = Convert.ToSingle(enemyAttributes.GetNamedItem("delayRestart").Value, CultureInfo.InvariantCulture);
		}

		if(null != enemyAttributes.GetNamedItem("useColour")) {
			enemyConfig.useColour = enemyAttributes.GetNamedItem("useColour").Value;
		}

		if(null != enemyAttributes.GetNamedItem("missileColour")) {
			enemyConfig.missileColour = enemyAttributes.GetNamedItem("missileColour").Value;
		} else {
			enemyConfig.missileColour = "red";
		}

		List<MovementDestination> movementDestinations = new List<MovementDestination>();

		XmlNodeList enemyNodeList = enemyNode.ChildNodes;

        int moveCounter = 0;

        // move multiplies the first-repeat offset: 1 applies it, and 0 keeps a waypoint at its XML
        // position. It keeps its last value between nodes and changes only when onlymodifyfirst is
        // "true".
        int move = 1;

		foreach (XmlNode destinationNode in enemyNodeList) {
			if (destinationNode.Name == "moveTo") {
				if(enemyAttributes.GetNamedItem("onlymodifyfirst") != null && enemyAttributes.GetNamedItem("onlymodifyfirst").Value == "true") {
					// moveCounter counts moveTo nodes handled so far, while Count covers all child
					// nodes. With five moveTo children and nothing else, nodes 0 and 1 are offset,
					// nodes 2 and 3 are not (3 and 4 < 5), and node 4 is offset again because 5 <
					// 5 fails.
					if(moveCounter > 1 && moveCounter + 1 < enemyNodeList.Count) {
						move = 0;
					} else {
                        move = 1;
					}
				}

				XmlAttributeCollection destinationAttributes = destinationNode.Attributes;

				// A standTime node is a pause rather than a move. Its laser target x gets only the
				// first-repeat offset, y and the second offset never apply, and lazerTime is not
				// read.
				if(null != destinationAttributes.GetNamedItem("standTime")) {
					MovementDestination md = new MovementDestination(Convert.ToSingle(destinationAttributes.GetNamedItem("standTime").Value, CultureInfo.InvariantCulture));

					if (destinationAttributes.GetNamedItem("lazerToX") != null) {
						enemyConfig.hasLazer = true;

						md.hasLazerCoordinates = true;
						float lazerToX = Convert.ToSingle(destinationAttributes.GetNamedItem("lazerToX").Value, CultureInfo.InvariantCulture);

						// For example, xModifier 1.5 on the third copy (firstCounter 2) with move
						// 1 shifts 10 to 13.
						lazerToX = lazerToX + (xModifier * firstCounter * move);

						md.lazerToX = lazerToX;
						md.lazerToY = Convert.ToSingle(destinationAttributes.GetNamedItem("lazerToY").Value, CultureInfo.InvariantCulture);
					}

					if (destinationAttributes.GetNamedItem("shoot") != null) {
						md.shoot = Convert.ToBoolean(destinationAttributes.GetNamedItem("shoot").Value);
					}

					if (destinationAttributes.GetNamedItem ("attackTypeKmhmh") != null) {
						md.kmhmh = true;
					}

					if (destinationAttributes.GetNamedItem ("attackTypeRoundhouse") != null) {
						md.roundHouse = true;
					}

					movementDestinations.Add (md);
				} else  {
					float x = Convert.ToSingle(destinationAttributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture);
					float y = Convert.ToSingle(destinationAttributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture);

					x = x + (xModifier * firstCounter * move);
					y = y + (yModifier * firstCounter * move);

					// The second offset ignores move, so it applies to every waypoint;
					// secondXModifier 2 with secondCounter 1 adds 2.
					if(secondCounter > 0) {
						x = x + (secondCounter * secondXModifier);
						y = y + (secondCounter * secondYModifier);
					}

					float time = 0;

					if(null != destinationAttributes.GetNamedItem("seconds")) {
						time = Convert.ToSingle(destinationAttributes.GetNamedItem("seconds").Value, CultureInfo.InvariantCulture);
					}

					MovementDestination md = new MovementDestination(x, y, time);

					if(null != destinationAttributes.GetNamedItem("shoot")) {
						md.shoot = Convert.ToBoolean(destinationAttributes.GetNamedItem("shoot").Value);
					}

					// On a move node the laser target is taken unshifted, and lazerToY and
					// lazerTime must both be present.
					if (destinationAttributes.GetNamedItem("lazerToX") != null) {
						enemyConfig.hasLazer = true;

						md.hasLazerCoordinates = true;

						md.lazerToX = Convert.ToSingle(destinationAttributes.GetNamedItem("lazerToX").Value, CultureInfo.InvariantCulture);
						md.lazerToY = Convert.ToSingle(destinationAttributes.GetNamedItem("lazerToY").Value, CultureInfo.InvariantCulture);
						md.lazerTime = Convert.ToSingle(destinationAttributes.GetNamedItem("lazerTime").Value, CultureInfo.InvariantCulture);
					}

					movementDestinations.Add(md);
				}
                moveCounter = moveCounter + 1;
			}
		}

		enemyConfig.setMovementDestinations(movementDestinations);

		if (enemyAttributes.GetNamedItem("shootPattern") != null) {
			int shootEvery = 1;

			if(enemyAttributes.GetNamedItem("shootEvery") != null) {
				shootEvery = Convert.ToInt16(enemyAttributes.GetNamedItem("shootEvery").Value);
			}

			// Only every shootEvery-th first-repeat copy gets the pattern. With 2, copies 1, 3, …
			// match because (i+1) % 2 == 0. shootEvery must be non-zero, and copies that miss keep
			// a null shootPattern.
			if(0 == (firstCounter + 1) % shootEvery) { 
				enemyConfig.shootPattern = Resources.Load(getShootPatternFilePrefix() + enemyAttributes.GetNamedItem("shootPattern").Value) as TextAsset;
			}
		}

		return enemyConfig;
    }

	/// <summary>
	/// This is prepended directly to the difficulty folder; a subclass overrides it to point at its
	/// level resources.
	/// </summary>
	protected virtual string getFilePrefix() {
		return "nixundnix"; // because otherwise the root would not be level, this must be overwritten
	}

	/// <summary>
	/// This is prepended directly to the shootPattern attribute value to form the resource path; a
	/// subclass overrides it.
	/// </summary>
	protected virtual string getShootPatternFilePrefix() {
		return "nixundnix"; // because otherwise the root would not be level, this must be overwritten
	}

	/// <summary>
	/// The difficulty argument is not consulted, so every level is read from the easy folder.
	/// </summary>
	private string getDifficultyPath(int difficulty) {
		return "easy";
    }
}
