/*
 * Shows one collection card with stacked copies and opens an enlarged detail view on request.
 * Assigning CardView shows extra stack layers for counts of two and of three or more, and loads
 * the sprite named by the card ID. ShowCardDetails spawns the detail prefab at this card, copies
 * its picture and text, and animates its scale and anchored position with iTween. When the move
 * finishes, the detail panel's button and image are switched on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CardUIController : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject cardDetailsPrefab;

    [Header("Links")]
    public GameObject stack2;
    public GameObject stack3;

    
    public Image cardImage;
    public Text cardText;
    public Text cardCount;
    public MenuScreenController menuController;

	public Transform CardDetailsPanel { get; set;}

    private RectTransform cardDetailsRect;

    public CardView CardView
    {
        set 
        {
            // Counts of 0 or below fall through to the last branch and show both layers.
            if (value.FoundCount == 1)
            {
                stack2.SetActive( false );
                stack3.SetActive( false );
                cardCount.transform.parent.gameObject.SetActive( false );
            }
            else if (value.FoundCount == 2)
            {
                stack2.SetActive( true );
                stack3.SetActive( false );
            }
            else
            {
                stack2.SetActive( true );
                stack3.SetActive( true );
            }

            cardText.text = value.Name.ToUpper();
            cardCount.text = value.FoundCount + string.Empty;
            cardImage.sprite = Resources.Load<Sprite>("Graphics/Cards/" + value.ID);
        }
    }

    public void ShowCardDetails()
    {
		StartCoroutine(DoShowCardDetails());
    }

    IEnumerator DoShowCardDetails()
    {
        GameObject cardDetailsGO = Instantiate(cardDetailsPrefab, transform.position, Quaternion.identity) as GameObject;
        cardDetailsRect = cardDetailsGO.GetComponent<RectTransform>();

        cardDetailsGO.transform.SetParent(CardDetailsPanel);
        cardDetailsGO.transform.localScale = new Vector2(3f, 3f);

        CardDetailsController detailsController = cardDetailsGO.GetComponent<CardDetailsController>();
        menuController.CurrentCardDetails = detailsController;
		// This card's world position is the point HideMe later flies back to.
		detailsController.StartPosition = transform.position;
	    
        detailsController.cardImage.sprite = cardImage.sprite;
        detailsController.cardText.text = cardText.text;

		// Example: a template height of 100 puts the target at y = 150 relative to the panel's
		// anchors.
		Vector2 moveToPosition = new Vector2(0f, detailsController.cardTemplate.sizeDelta.y * 1.5f);

		// Scale starts at zero so the ScaleTo below grows the view from nothing to 3.
		cardDetailsGO.transform.localScale = new Vector2(0f,0f);

		// Make card details overlay fade in
		menuController.FadeInCardDetails();

		iTween.ScaleTo(cardDetailsGO, iTween.Hash("scale", new Vector3(3f,3f,0f), "time", 0.5f));
		// The tween runs on this object so that the named callbacks below receive each value and
		// move the detail rect from there.
		iTween.ValueTo(
                        gameObject, iTween.Hash(
                                                "from", cardDetailsGO.GetComponent<RectTransform>().anchoredPosition, 
                                                "to", moveToPosition, 
                                                "time", 0.5f, 
                                                "onupdate", "MoveCardDetails",
                                                "oncomplete", "MoveCardDetailsComplete"
                                               )
                     );

        yield return null;
	}

	// OnUpdate
	void MoveCardDetails(Vector2 moveTo)
	{
        // Moves the rect stored by the latest DoShowCardDetails call.
        cardDetailsRect.anchoredPosition = moveTo;
	}

	// OnComplete
	void MoveCardDetailsComplete()
	{
		// The panel's button and image are enabled only after the zoom completes.
		CardDetailsPanel.GetComponent<Button>().enabled = true;
		CardDetailsPanel.GetComponent<Image>().enabled = true;
	}
}
