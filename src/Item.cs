/*
 * Holds an item definition and its stack count; Unit multiplies each of the item's stats by count.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public int count;
    public ItemStats param;
}
