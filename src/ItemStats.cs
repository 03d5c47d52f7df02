/*
 * Serializable item record holding type, name, subtype, amount and carry count.
 */
using UnityEngine;


[System.Serializable]
public class ItemStats
{
    public ItemType Type;
    public string name;
    public int SubType;
    public int Amount;
    public int CarryCount;
}
