/*
 * Shows or hides a price sprite and label together.
 */
using UnityEngine;

public class ClothItemPrice : MonoBehaviour
{
    public UISprite sprcan;

    public UILabel txtprice;

    public void HidePrice()
    {
        this.sprcan.gameObject.SetActive(false);
        this.txtprice.gameObject.SetActive(false);
    }

    public void ShowPrice(int price)
    {
        this.sprcan.gameObject.SetActive(true);
        this.txtprice.gameObject.SetActive(true);
        // A price of -1 shows the localized lzl_fl1 text instead of digits.
        this.txtprice.text = ((price == -1) ? Localization.Get("lzl_fl1") : price.ToString());
    }
}
