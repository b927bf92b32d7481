/*
 * Slider subclass that adds an empty OnMouseUp handler.
 */
using UnityEngine.UI;

public class CustomSlider : Slider
{
    public void OnMouseUp()
    {

    }
}
