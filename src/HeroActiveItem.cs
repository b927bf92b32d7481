/*
 * Fires the hero's active item when two releases of the first touch fall within 0.3 seconds, but
 * only in the Playing phase.
 */
using UnityEngine;

public class HeroActiveItem : MonoBehaviour
{
    private float lastTapTime = 0;

    void Update()
    {
        HandleDoubleTap();
    }

    private void HandleDoubleTap()
    {
        bool isDoubleTap = false;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended)
            {
                // Each release stores its time, so releases at 5.0 and 5.2 give 5.2 < 5.3, which
                // counts as a double tap.
                if (Time.time < lastTapTime + 0.3f)
                {
                    isDoubleTap = true;
                }
                lastTapTime = Time.time;
            }
        }

        if (isDoubleTap && GameController.Instance.CurrentGamePhase == GamePhase.Playing)
        {
            HeroController.Instance.TriggerActiveItem();
        }
    }
}
