/*
 * Shakes the main camera around the position it had when the game scene started. StartShake sets
 * how far and how long; a weaker shake does not cut a stronger one short. GameController calls
 * Refresh every frame and Stop when the game pauses or a taunt scene starts; Stop, and the end of
 * a shake, put the camera back. The time runs in real time, so both work while timeScale is 0.
 */
using UnityEngine;

public class ScreenShake {
	private Transform cameraTransform;
	private Vector3 startPosition;
	private float amount;
	private float timeLeft;

	public ScreenShake(Vector3 cameraStartPosition) {
		startPosition = cameraStartPosition;
		cameraTransform = Camera.main.transform;
	}

	public void StartShake(float amount, float duration) {
		if(timeLeft <= 0f || amount > this.amount) {
			this.amount = amount;
		}
		if(duration > timeLeft) {
			timeLeft = duration;
		}
	}

	public void Refresh() {
		if(timeLeft <= 0f) {
			return;
		}
		timeLeft -= Time.unscaledDeltaTime;
		if(timeLeft <= 0f) {
			Stop();
			return;
		}
		cameraTransform.position = startPosition + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
	}

	public void Stop() {
		timeLeft = 0f;
		cameraTransform.position = startPosition;
	}
}
