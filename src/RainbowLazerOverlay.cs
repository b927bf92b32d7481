/*
 * Slides a beam overlay up its parent's local y axis with x held at zero, and recycles it once it
 * is off screen.
 */
using UnityEngine;
using Core.Extensions;

public class RainbowLazerOverlay : Projectile {


	void Awake()
	{
		IsIndestructible = true;
	}

	void Update()
	{
		transform.localPosition = new Vector3(0, transform.localPosition.y + (MoveSpeed.y * Time.deltaTime));

		if (IsOutOfScreen()) {
			// Remove from game
			gameObject.Recycle();
		}
	}
}
