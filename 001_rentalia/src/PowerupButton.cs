/*
 * Shows one buyable powerup. Init fills the amount, price and icon from StoreItems and keeps the
 * owning BuyPowerup menu. A press calls Select, which asks that menu whether this button may be
 * chosen and, only if it agrees, plays the TweenScale forward and shows the check mark; Deselect
 * reverses the tween and hides the mark.
 */
using UnityEngine;

public class PowerupButton : MonoBehaviour
{
    public UISprite iconSprite;
    public UILabel amountLabel;
    public UILabel priceLabel;
    public UISprite checkSprite;

    private BuyPowerup buyPowerupMenu;

    public void Init(BuyPowerup buyPowerup, GridOverlay.OverlayType powerup)
    {
        PersistentData.Prefs prefs = null;

        buyPowerupMenu = buyPowerup;
        amountLabel.text = "x" + StoreItems.getAmount(prefs).ToString();
        priceLabel.text = "x" +StoreItems.getPrice(prefs).ToString();
        iconSprite.spriteName = StoreItems.getImageId(prefs);


        // The icon is resized to the atlas sprite's own width and height, and the check mark
        // starts hidden.
        UISpriteData atlas = iconSprite.GetAtlasSprite();
        iconSprite.width = atlas.width;
        iconSprite.height = atlas.height;
        checkSprite.enabled = false;
    }

    public void Select()
    {
        if (buyPowerupMenu.Select(this))
        {
            TweenScale tween = GetComponent<TweenScale>();
            tween.enabled = true;
            tween.PlayForward();
            checkSprite.enabled = true;
        }
    }

    public void Deselect()
    {
        TweenScale tween = GetComponent<TweenScale>();
        tween.enabled = true;
        tween.PlayReverse();
        checkSprite.enabled = false;
    }

    /// <summary>
    /// NGUI sends this on both press and release; only the press selects.
    /// </summary>
    protected virtual void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            Select();
        }
    }
}
