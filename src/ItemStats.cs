/*
 * Asset defining an item. itemName identifies stacks, and corruption is the faith the player needs
 * to accept the item.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Item_", menuName = "Scriptable Objects/ItemStats")]
public class ItemStats : ScriptableObject
{
    public string itemName;
    public ItemType itemType;
    public Sprite icon;

    [Space(10)]
    public List<Stat> stats;
    public int corruption = 1;
}
