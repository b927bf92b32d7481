/*
 * Zoomed card view that shrinks to zero while it moves back to StartPosition over half a second,
 * then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardDetailsController : MonoBehaviour
{
	public Image cardImage;
    public Text cardText;

    public RectTransform cardTemplate;

	public Vector3 StartPosition { get; set; }

	public void HideMe()
	{
       
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f));
		// iTween calls MoveCardDetailsComplete by name when the move ends.
		iTween.MoveTo(gameObject, iTween.Hash("position", StartPosition, "time", 0.5f, "oncomplete", "MoveCardDetailsComplete"));
	}

    private void MoveCardDetailsComplete()
    {
        Destroy( gameObject );
    }
}
