/*
 * Sale dialog kinds, purchase or single button, plus a callback delegate taking an int response.
 */
using UnityEngine;

public delegate void ItemSaleCallback (int response);

public enum  ItemSaleType
{
    Purchase = 0,
    SingleButton,
}
