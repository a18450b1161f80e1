/*
 * Sets the price text, then widens the widget to the label's local x offset plus its width, e.g.
 * 20 + 40 = 60.
 */
using UnityEngine;

public class PriceWidget : MonoBehaviour
{
    public UILabel priceLabel;

    public void SetPrice(int price)
    {
        priceLabel.text = price.ToString();
        UIWidget widget = GetComponent<UIWidget>();
        widget.width = (int)priceLabel.transform.localPosition.x + priceLabel.width;
    }
}
