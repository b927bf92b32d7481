/*
 * Handles whatever the hero's trigger collider touches: items, hearts, half hearts, shields, heart
 * containers and cards. Passive items and every non-item pickup are looted on entry. An active
 * item is taken on the first stay callback when the hero carries none; otherwise it is taken only
 * after the hero stays on it for 0.8 seconds while a progress image fills. Loot does the actual
 * work: it shows a pickup popup for active items, swaps the carried active item, and updates the
 * HUD, counters and achievements.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Equationator;

public class HeroLoot : MonoBehaviour
{
    public GameObject itemPickupGoodPrefab;
    public AudioSource audioSource;
    public AudioClip audioPickup;
    public Animator itemPickupTimerAnim;
    public Image itemPickupProgress;

    /// <summary>
    /// Set once the first item is looted; while it is true, an existing pickup popup is recycled
    /// before a new one is spawned.
    /// </summary>
    public bool IsLooting { get; set; }

    /// <summary>
    /// 是否有拾取主动道具
    /// </summary>
    public bool ItemPickupStatus { get; private set; }

    /// <summary>
    /// The spawned popup for the latest active item, recycled when the next item is looted.
    /// </summary>
    private GameObject itemPickUpGO;
    private ItemPickup itemPickup;
    private ItemLoot itemLoot;
    /// <summary>
    /// Seconds spent on the current active item; reset on entry and on exit.
    /// </summary>
    private float activeItemHoverTime;

    /// <summary>
    /// Shown, with the game paused, whenever an active item is looted while the PlayerPrefs value
    /// for one is 1, which is also the case when the key is missing.
    /// </summary>
    public GameObject oTips;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Item"))
        {
            Item item = other.GetComponent<Item>();

            bool isPassiveItem = item is PassiveItem;
            if (isPassiveItem)
            {
                // Passive items get looted directly
                Loot(other, false);
            }
            else if (HeroController.Instance.LootedActiveItem != null)
            {
                // Pickup timer for active items
                itemPickupTimerAnim.gameObject.SetActive(true);
                // Restarts the timer and empties the progress image for this item.
                activeItemHoverTime = 0;
                itemPickupProgress.fillAmount = 0;
                Debug.Log("Trigger Show");
                ItemPickupStatus = true;
                itemPickupTimerAnim.SetTrigger("Show");
            }
        }
        else
        {
            // Anything that is not an Item goes straight to Loot, which ignores tags it does not
            // handle.
            Loot(other, false);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Item"))
        {
            Item item = other.GetComponent<Item>();

            bool isActiveItem = item is ActiveItem;

            if (isActiveItem)
            {
                activeItemHoverTime += Time.deltaTime;

                // 0.8 seconds fills the image, e.g. 0.4 seconds gives 0.5. When no active item is
                // carried the condition is already true, so the item is looted on the first stay
                // callback without waiting.
                itemPickupProgress.fillAmount = activeItemHoverTime / 0.8f;
                if (activeItemHoverTime >= 0.8f || HeroController.Instance.LootedActiveItem == null)
                {
                    ItemPickupStatus = false;
                    itemPickupTimerAnim.SetTrigger("Hide");
                    Loot(other, false);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Item"))
        {
            Item item = other.GetComponent<Item>();
            bool isActiveItem = item is ActiveItem;

            if (isActiveItem)
            {
                // Leaving resets the progress; the timer object is hidden only if it was shown for
                // this item.
                activeItemHoverTime = 0;

                if (ItemPickupStatus)
                {
                    Debug.Log("Trigger Delete");
                    ItemPickupStatus = false;
                    itemPickupTimerAnim.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// When stay is true, the passive-item step and the pickup branches are skipped; every call in
    /// this class passes false.
    /// </summary>
    private void Loot(Collider2D other, bool stay)
    {
        if (other.CompareTag("Item"))
        {     
            audioSource.PlayOneShot(audioPickup);

            // Replaces the popup of a previous pickup instead of stacking them.
            if (IsLooting && itemPickUpGO)
            {
                itemPickUpGO.Recycle();
            }

            IsLooting = true;

            Item item = other.GetComponent<Item>();
            Sprite itemPickupSprite = other.GetComponentInChildren<SpriteRenderer>().sprite;

            bool isPassiveItem = item is PassiveItem;

            // Non-passive items get a popup with icon, name and text. With the setting one at 1
            // (its default), a tips object is shown and Time.timeScale is set to 0, which freezes
            // the game until something restores it.
            if (!isPassiveItem)
            {
                Debug.Log("被动技能！！");
                if (PlayerPrefs.GetInt("one", 1) == 1)
                {
                    oTips.SetActive(true);
                    Time.timeScale = 0;
                }
                itemPickUpGO = itemPickupGoodPrefab.Spawn();
                itemPickUpGO.GetComponent<Animator>().SetTrigger("start");
                itemPickup = itemPickUpGO.GetComponent<ItemPickup>();

                itemPickup.itemIcon.sprite = itemPickupSprite;
                itemPickup.itemName.text = item.ItemConfig.Name;
                itemPickup.itemText.text = item.ItemConfig.Text;
            }
            
            if (item)
            {
                item.Looted();

                StartCoroutine(GameController.Instance.HandleItemPickUpAchievement(item.ItemConfig.ID));
                // Removing the object from DroppedItems keeps the game's list of items lying
                // around in step.
                GameController.Instance.DroppedItems.Remove(other.gameObject);
                ItemPickupHint hint = other.GetComponent<ItemPickupHint>();

                if (hint)
                {
                    string text = hint.GetRandomPickUpText();
                    if (text != null)
                    {
                        HeroController.Instance.ShowSpeechBubble(text, 0, 5, false);
                    }
                }

                if (item is PassiveItem)
                {
                    // Passive ones get looted directly
                    if (!stay)
                    {
                        other.GetComponent<PassiveItemMove>().PassiveItemLooted();

                        GameController.Instance.PassiveCollected++;
                    }
                }
                else
                {
                    // Active ones requires the player to stand still
                    // Drop own active item if carrying one
                    if (HeroController.Instance.LootedActiveItem != null)
                    {
                        // A timed item is stopped before it is dropped; the new item takes over
                        // the old one's LastTrigger through ReplaceOther before the old one is
                        // cleared and destroyed.
                        if (HeroController.Instance.LootedActiveItem is TimedItem)
                        {
                            ((TimedItem)HeroController.Instance.LootedActiveItem).StopItem();
                        }

                        ((ActiveItem)item).ReplaceOther(HeroController.Instance.LootedActiveItem.LastTrigger);

                        HeroController.Instance.LootedActiveItem.Clear();
                        Destroy(HeroController.Instance.LootedActiveItem.gameObject);
                    }
                    else if (!GameController.Instance.IsPostBossPhase)
                    {
                        // With no item carried, the hint about using active items is shown right
                        // away, or only flagged for later during the post-boss phase.
                        HeroController.Instance.ShowSpeechBubble(GeneralConfig.Config.GetActiveItemHintTxt(), 0, 5, false);
                    }
                    else
                    {
                        HeroController.Instance.IsPendingActiveItemHint = true;
                    }

                    // Add to pause screen list
                    GameController.Instance.pauseSceneController.AddActiveItem(item.ItemConfig, itemPickupSprite);

                    HeroController.Instance.LootedActiveItem = (ActiveItem)item;

                    // The picked-up object is kept alive as the carried item and only moved out of
                    // view.
                    other.gameObject.transform.position = new Vector3(-100, -100);

                    HeroController.Instance.activeItemGreyUI.sprite = itemPickupSprite;
                    HeroController.Instance.activeItemUI.sprite = itemPickupSprite;

                    // Only alpha is changed, to 1, keeping the existing tint of the HUD images.
                    HeroController.Instance.activeItemGreyUI.color = new Color(
                        HeroController.Instance.activeItemGreyUI.color.r,
                        HeroController.Instance.activeItemGreyUI.color.g,
                        HeroController.Instance.activeItemGreyUI.color.b,
                        1);

                    HeroController.Instance.activeItemUI.color = new Color(
                        HeroController.Instance.activeItemUI.color.r,
                        HeroController.Instance.activeItemUI.color.g,
                        HeroController.Instance.activeItemUI.color.b,
                        1);

                    HeroController.Instance.activeItemTriggerImage.sprite = itemPickupSprite;
                    HeroController.Instance.activeItemUI.fillAmount = 1;

                    GameController.Instance.ActiveCollected++;
                }

                GameController.Instance.RefreshHighScoreTxt();
            }
        }
        else if (other.CompareTag("Heart") && !stay)
        {
            // When HeartLooted returns false the heart stays and is shaken for 0.4 seconds instead
            // of playing the pickup sound.
            if (other.GetComponent<HeartMove>().HeartLooted())
            {
                audioSource.PlayOneShot(audioPickup);
            }
            else
            {
                iTween.ShakePosition(other.gameObject, new Vector3(0.2f, 0.2f, 0), 0.4f);
            }
        }
        else if (other.CompareTag("HalfHeart") && !stay)
        {
            if (other.GetComponent<HeartMove>().HeartLooted())
            {
                audioSource.PlayOneShot(audioPickup);
            }
            else
            {
                iTween.ShakePosition(other.gameObject, new Vector3(0.2f, 0.2f, 0), 0.4f);
            }
        }
        else if (other.CompareTag("Shield") && !stay)
        {
            audioSource.PlayOneShot(audioPickup);

            other.GetComponent<ShieldMove>().ShieldLooted();
        }
        else if (other.CompareTag("HeartContainer") && !stay)
        {
            audioSource.PlayOneShot(audioPickup);

            other.GetComponent<HeartContainerMove>().HeartContainerLooted();
        }
        else if (other.CompareTag("Card") && !stay)
        {
            audioSource.PlayOneShot(audioPickup);
            GameController.Instance.DroppedCards.Remove(other.gameObject);
            other.gameObject.transform.SetParent(null);
            // Disabling the collider stops further trigger callbacks from this card.
            other.gameObject.GetComponent<Collider2D>().enabled = false;

            CardController controller = other.gameObject.GetComponent<CardController>();

            StartCoroutine(GameController.Instance.HandleCardFoundAchievement(controller.Card.ID));
            StartCoroutine(RunCardFound(controller.Card.ID));
            controller.Looted();
        }
    }

    /// <summary>
    /// Waits one frame before reporting the card to CardsService, so the report comes after the
    /// achievement coroutine's first step and after controller.Looted.
    /// </summary>
    private IEnumerator RunCardFound(string cardId)
    {
        yield return null;
        CardsService.Instance.CardFound(cardId);
    }

    /// <summary>
    /// Caches the ItemLoot of go in itemLoot and moves its sprite to the Projectiles sorting layer.
    /// </summary>
    private void SetSortingLayer(GameObject go)
    {
        itemLoot = go.GetComponent<ItemLoot>();
        itemLoot.itemSprite.sortingLayerName = "Projectiles";
    }
}
