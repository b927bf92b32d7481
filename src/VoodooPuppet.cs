/*
 * Passive item that, when looted, spawns a puppet companion from a pool of one. It appends the
 * puppet to the hero's wingman list, and Clear removes every pooled puppet.
 */
using UnityEngine;

public class VoodooPuppet : PassiveItem {

	[Header("Prefabs")]
	public GameObject puppetPrefab;

	private GameObject puppetGO;
	private VoodooPuppetController puppetController;

	public override void Looted () {
		base.Looted ();

		puppetGO = puppetPrefab.Spawn ();

		puppetController = puppetGO.GetComponent<VoodooPuppetController> ();

		HeroController.Instance.WingmanList.Add (puppetController);

		// The Index is the puppet's position in the shared WingmanList, which the controller uses
		// to pick its horizontal slot.
		puppetController.Index = HeroController.Instance.WingmanList.Count - 1;
	}

	public override void Prepare () {
		base.Prepare ();
		puppetPrefab.CreatePool (1);
	}

	public override void Clear () {
		puppetPrefab.DestroyAll ();
	}
}
