/*
 * Builds the rooms the hero walks through. Two containers take turns: the active one holds the
 * room being played at the centre of the screen, the inactive one waits above the screen with the
 * next room's background (PrepareChangeRoom). GameController moves the inactive container to the
 * centre and the active one to WaitPositionBottom; ResetInactiveBackground then swaps their roles
 * and parks the old room above the screen again. Drops, shells and corpses are parented to the
 * active room, so they leave the screen with it.
 */
using UnityEngine;

public class TileGenerator : MonoBehaviour {

	public static TileGenerator Instance { get; private set; }

	[Header("Tile designs")]
	// One design for levels 1-2, 3-4 and 5-6 of every six (LevelConfig); each names its background
	// sprite under Resources/Graphics/Tiles.
	public string[] tileDesigns = { "design1", "design2", "design3" };

	public Vector3 WaitPositionBottom { get; private set; }
	private Vector3 waitPositionTop;

	private Transform[] containers = new Transform[2];
	private SpriteRenderer[] backgrounds = new SpriteRenderer[2];
	private int active;

	void Awake() {
		Instance = this;
		for(int i = 0; i < containers.Length; i++) {
			containers[i] = new GameObject("RoomContainer" + (i + 1)).transform;
			containers[i].SetParent(transform);
			GameObject background = new GameObject("Background");
			background.transform.SetParent(containers[i]);
			backgrounds[i] = background.AddComponent<SpriteRenderer>();
			backgrounds[i].sortingLayerName = "Tiles";
		}
	}

	/// <summary>
	/// Builds the first room in the centre. A room is as high as the screen, so the waiting
	/// positions lie one screen height above and below it.
	/// </summary>
	public void Init(string design) {
		float roomHeight = Camera.main.orthographicSize * 2f;
		WaitPositionBottom = new Vector3(0f, -roomHeight, 0f);
		waitPositionTop = new Vector3(0f, roomHeight, 0f);

		active = 0;
		GetActiveContainer().position = Vector3.zero;
		GetInactiveContainer().position = waitPositionTop;
		BuildRoom(backgrounds[active], design);
	}

	public void PrepareChangeRoom(string design) {
		BuildRoom(backgrounds[1 - active], design);
	}

	public void ResetInactiveBackground() {
		active = 1 - active;
		GetInactiveContainer().position = waitPositionTop;
	}

	public Transform GetActiveContainer() {
		return containers[active];
	}

	public Transform GetInactiveContainer() {
		return containers[1 - active];
	}

	public Transform GetActiveBackground() {
		return backgrounds[active].transform;
	}

	private void BuildRoom(SpriteRenderer background, string design) {
		background.sprite = Resources.Load<Sprite>("Graphics/Tiles/" + design);
	}
}
