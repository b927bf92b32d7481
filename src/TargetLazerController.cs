/*
 * Drives one sweeping laser. After Activate, it waits until the energy ball animator enters the
 * shoot state, then shows the beam sprites and swings the rotation between LowAngle and HighAngle
 * at 120 degrees per second, with width jitter and flickering alpha. Passing a set angle switches
 * on the next laser through LazerToActivate. Enemies entering its trigger are hit once with Damage
 * and listed until they leave. Stop ends the sweep at one end and Deactivate clears the state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TargetLazerController : MonoBehaviour {

	[Header("Links")]
	public SpriteRenderer lazerSprite;
	public SpriteRenderer lazerGlow;
	public SpriteRenderer lazerInner;

	public GameObject energyBall;
	public Animator energyBallAnim;
	public SpriteRenderer energyBallOuter;
	public SpriteRenderer energyBallInner;
	public SpriteRenderer energyBallLight;


	/// <summary>
	/// Seconds between width jitters.
	/// </summary>
	float lazerAnimatinoRate = 0.1f;
	float nextDamage;
	float nextLazerAnimation;

	/// <summary>
	/// Seconds between flicker steps; at common frame rates this runs every frame.
	/// </summary>
	float blinkRate = 0.01f;
	float nextBlink;

	/// <summary>
	/// Captured in Awake; jitter is always applied relative to it, so the width never drifts.
	/// </summary>
	Vector2 startScale;

	public float LowAngle { get; set; }
	public float HighAngle { get; set; }

	float currentAngle;
	/// <summary>
	/// Sweep direction: true moves from LowAngle toward HighAngle.
	/// </summary>
	bool up = true;
	
	public bool IsActive { get; set; }
	public float Damage { get; set; }
	bool isStopping;

	/// <summary>
	/// Enemies currently inside the trigger, maintained by the trigger callbacks and cleared on
	/// Deactivate.
	/// </summary>
	List<EnemyController> EnemyInRange { get; set; }

	public GameObject LazerToActivate { get; set; }
	public float AngleToActivate { get; set; }

	void Awake() {
		EnemyInRange = new List<EnemyController>();
		startScale = transform.localScale;
	}

	public void Activate() {
		IsActive = true;
		// Starts at LowAngle with the beam hidden until the energy ball reaches its shoot state.
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, LowAngle));
		lazerSprite.enabled = false;
		lazerGlow.enabled = false;
		lazerInner.enabled = false;
		currentAngle = LowAngle;
		isStopping = false;
	}

	public void Deactivate() {
		IsActive = false;
		EnemyInRange.Clear();
	}
	
	void Update() {
		if (IsActive) {

			// The sprites are enabled on the first frame the animator's base layer is in the state
			// named shoot; all the logic below waits for this.
			if (energyBallAnim.GetCurrentAnimatorStateInfo(0).IsName("shoot") && !lazerSprite.enabled) {
				lazerSprite.enabled = true;
				lazerGlow.enabled = true;
				lazerInner.enabled = true;
			}

			if (lazerSprite.enabled) {

				// Movement
				if (!isStopping) {
					// Two orientations: if LowAngle < HighAngle the sweep goes up in angle (200 to
					// 340), otherwise it goes down (160 to 20). Direction flips at either limit.
					if (LowAngle < HighAngle) {
						if (currentAngle >= HighAngle) {
							up = false;
						} else if (currentAngle <= LowAngle) {
							up = true;
						}
					} else {
						if (currentAngle <= HighAngle) {
							up = false;
						} else if (currentAngle >= LowAngle) {
							up = true;
						}
					}

					// At 120 degrees per second, a 140 degree sweep such as 200 to 340 takes about
					// 1.17 seconds each way.
					if (LowAngle < HighAngle) {
						if (up) {
							currentAngle += 120 * Time.deltaTime;
						} else {
							currentAngle -= 120 * Time.deltaTime;
						}

						// Past 205, which is 5 beyond a LowAngle of 200, the next laser turns on.
						// activeSelf keeps this from firing again while that laser is active.
						if (LazerToActivate && currentAngle >= 205 && !LazerToActivate.activeSelf) {
							LazerToActivate.SetActive(true);
							LazerToActivate.GetComponentInChildren<TargetLazerController>().Activate();
						}

					} else {
						if (up) {
							currentAngle -= 120 * Time.deltaTime;
						} else {
							currentAngle += 120 * Time.deltaTime;
						}

						// Mirror case for downward sweeps: this fires at or below 155, which is 5
						// past a LowAngle of 160.
						if (LazerToActivate && currentAngle <= 155 && !LazerToActivate.activeSelf) {
							LazerToActivate.SetActive(true);
							LazerToActivate.GetComponentInChildren<TargetLazerController>().Activate();
						}
					}
					Quaternion rot = Quaternion.Euler(new Vector3(0, 0, currentAngle));
					transform.rotation = rot;
				}

				// Scale animation
				if (Time.time > nextLazerAnimation) {
					// Only x jitters, by up to 0.005 either side of the start width, about ten
					// times a second.
					transform.localScale = new Vector2(startScale.x + Random.Range(-0.005f, 0.005f), startScale.y);
					nextLazerAnimation = Time.time + lazerAnimatinoRate;
				}

				// Blinking "electricity"
				if (Time.time > nextBlink) {
					// Alternates steps: an opaque main sprite gets random lower alphas on all
					// three sprites, and the next step restores only the main sprite. Inner and
					// glow keep their last random alpha until the next dim step.
					if (lazerSprite.color.a == 1) {
						lazerSprite.color = new Color(lazerSprite.color.r, lazerSprite.color.g, lazerSprite.color.b, Random.Range(0.8f, 1f));
						lazerInner.color = new Color(lazerInner.color.r, lazerInner.color.g, lazerInner.color.b, Random.Range(0.6f, 1f));
						lazerGlow.color = new Color(lazerGlow.color.r, lazerGlow.color.g, lazerGlow.color.b, Random.Range(0.8f, 1f));
					} else {
						lazerSprite.color = new Color(lazerSprite.color.r, lazerSprite.color.g, lazerSprite.color.b, 1);
					}
					nextBlink = Time.time + blinkRate;
				}

			}
		}
	}

	/// <summary>
	/// Sets isStopping so Update no longer steers the rotation and waits for the end of the frame.
	/// Then iTween rotates linearly to the end the sweep was heading toward, HighAngle when up and
	/// LowAngle otherwise, over duration seconds.
	/// </summary>
	public IEnumerator Stop(float duration) {
		isStopping = true;
		yield return new WaitForEndOfFrame();

		if (LowAngle < HighAngle) {
			if (!up) {
				iTween.RotateTo(gameObject, iTween.Hash("z", LowAngle, "time", duration, "easetype", iTween.EaseType.linear));
			} else {
				iTween.RotateTo(gameObject, iTween.Hash("z", HighAngle, "time", duration, "easetype", iTween.EaseType.linear));
			}
		} else {
			if (!up) {
				iTween.RotateTo(gameObject, iTween.Hash("z", LowAngle, "time", duration, "easetype", iTween.EaseType.linear));
			} else {
				iTween.RotateTo(gameObject, iTween.Hash("z", HighAngle, "time", duration, "easetype", iTween.EaseType.linear));
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag("Enemy")) {
			// Each entry deals Damage once; an enemy that stays in the beam is not hit again here.
			EnemyInRange.Add(other.GetComponent<EnemyController>());
			other.GetComponent<EnemyController>().Hit(Damage);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if (other.CompareTag("Enemy")) {
			// Remove does nothing if the enemy is not listed, for example after Deactivate cleared
			// the list.
			EnemyInRange.Remove(other.GetComponent<EnemyController>());
		}
	}
}
