/*
 * One link of SkillControl_1's chain lightning: a few jagged lightning lines and a glow line
 * between two points, redrawn by the caller on every refresh the way TeslaPoint and
 * PassiveLightning draw their bolts. A bolt draws only while it is active; Deactivate empties its
 * lines. Index is the link's place in the chain.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningBolt {

	public int Index { get; private set; }
	public bool IsActive { get; private set; }

	private float segmentLength;
	private List<LineRenderer> LineRenderers { get; set; }
	private LineRenderer LightRenderer { get; set; }

	public LightningBolt(float segmentLength, int index) {
		this.segmentLength = segmentLength;
		Index = index;
	}

	public void Init(int lightnings, GameObject lineRendererPrefab, GameObject lightRendererPrefab) {
		LineRenderers = new List<LineRenderer>();
		for(int i = 0; i < lightnings; i++) {
			LineRenderers.Add(lineRendererPrefab.Spawn().GetComponent<LineRenderer>());
		}
		LightRenderer = lightRendererPrefab.Spawn().GetComponent<LineRenderer>();
		Deactivate();
	}

	public void Activate() {
		IsActive = true;
	}

	public void Deactivate() {
		IsActive = false;
		for(int i = 0; i < LineRenderers.Count; i++) {
			LineRenderers[i].SetVertexCount(0);
		}
		LightRenderer.SetVertexCount(0);
	}

	/// <summary>
	/// One vertex every segmentLength, each jittered by up to 0.06 off the straight line.
	/// </summary>
	public void DrawLightning(Vector3 from, Vector3 to) {
		if(!IsActive) {
			return;
		}
		int vertexCount = Mathf.FloorToInt(Vector3.Distance(from, to) / segmentLength) + 2;
		for(int i = 0; i < LineRenderers.Count; i++) {
			LineRenderers[i].SetVertexCount(vertexCount);
			LineRenderers[i].SetPosition(0, from);
			for(int j = 1; j < vertexCount - 1; j++) {
				Vector3 middlePos = Vector3.Lerp(from, to, (float)j / vertexCount);
				LineRenderers[i].SetPosition(j, new Vector3(middlePos.x + Random.Range(-0.06f, 0.06f), middlePos.y + Random.Range(-0.06f, 0.06f)));
			}
			LineRenderers[i].SetPosition(vertexCount - 1, to);
		}

		LightRenderer.SetVertexCount(2);
		LightRenderer.SetPosition(0, from);
		LightRenderer.SetPosition(1, to);
		Color color = new Color(0.5647f, 0.58823f, 1f, Random.Range(0.2f, 0.5f));
		LightRenderer.SetColors(color, color);
	}

	public void Clear() {
		for(int i = 0; i < LineRenderers.Count; i++) {
			Object.Destroy(LineRenderers[i].gameObject);
		}
		Object.Destroy(LightRenderer.gameObject);
	}
}
