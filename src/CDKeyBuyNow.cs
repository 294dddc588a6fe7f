/*
 * Marks clicks as consumed and, on release, opens the purchase page in the browser through
 * Application.OpenURL.
 */
using UnityEngine;

public class CDKeyBuyNow : MonoBehaviour {

    void OnClick(OnClickInfo info)
    {
        info.Consumed = true;
    }

    void OnUp()
    {
        Application.OpenURL("https://secure.bmtmicro.com/servlets/Orders.ShoppingCart?CID=YOUR_CUSTOMER_ID&PRODUCTID=YOUR_PRODUCT_ID&PAYMENTMETHOD=8");
    }
}
