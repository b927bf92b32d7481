/*
 * Moves a projectile upward along a zigzag of points that alternate sides, and turns it to face
 * its motion. StartMovement builds the points and hands them to an iTween path at the vertical
 * MoveSpeed. LateUpdate compares the current position with the previous frame's position to set
 * the rotation. Leaving the top of the screen recycles the projectile.
 */
using UnityEngine;

public class SinusProjectile : Projectile
{
	public float Factor { get; set; }
	public float Modifier { get; set; }
	public float Amplitude { get; set; }
	public float Frequency { get; set; }

	private float StartY { get; set; }
	private Vector3 lastPosition;

	void Start()
	{
		MoveSpeed = new Vector2(0, 5);
	}

	public override void Reset()
	{
		base.Reset();

		Modifier = 10f;
	}

	public void StartMovement()
	{
		float distance = Vector2.Distance(transform.position, new Vector2(transform.position.x, GameController.MaximumScreen.y));
		// Example: a distance of 12 with Frequency 3 gives 4 cycles, so 8 points spaced 1.5 apart
		// reach y + 12.
		int numSin = Mathf.CeilToInt(distance / Frequency);

		var path = new System.Collections.Generic.List<Vector3>();
		float arrayModifier = 1f;

		for (int i = 0; i < numSin * 2; i++)
		{
			// Even points go to the positive side and odd ones to the negative side, at Amplitude
			// times Factor from the starting x.
			if (i % 2 == 0)
				arrayModifier = 1f;
			else
				arrayModifier = -1f;

			path.Add(new Vector3(transform.position.x + Amplitude * Factor * arrayModifier, transform.position.y + ((i+1) * Frequency/2)));
		}

		iTween.MoveTo(gameObject, iTween.Hash("path", path.ToArray(), "speed", MoveSpeed.y, "easetype", iTween.EaseType.linear));
	}


	void FixedUpdate()
	{
		if (IsTopOutOfScreen())
			gameObject.Recycle();
		else
		{
		}
	}

	/**
	 * Rotates the projectile according to its last movement direction.
	 */
	void LateUpdate()
	{
		var lookRot = Quaternion.LookRotation(lastPosition - transform.position, Vector3.forward);
		lookRot.x = 0;
		lookRot.y = 0;

		transform.rotation = lookRot;
		lastPosition = transform.position;
	}

	void OnDisable()
	{
		// The tween is stopped here so that a recycled instance does not keep following its old
		// path.
		iTween.Stop(gameObject);
	}
}
