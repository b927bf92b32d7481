/*
 * Holds the beam's main sprite, whose bounds Gloriole reads to place the beam.
 */
using UnityEngine;

public class LightBeamController : MonoBehaviour {

	[Header("Links")]
	public SpriteRenderer mainSprite;
	
}
