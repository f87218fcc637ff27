/*
 * Plain data for one store product, whose price is held both as text and as a long amount with a
 * currency code.
 */
using UnityEngine;
using UnityEngine.UI;
public class ProductInfo
{
    public string title;
    public string price;
    public string type;
    public string description;
    public long price_amount_micros;
    public string price_currency_code;
    public string productId;
}
