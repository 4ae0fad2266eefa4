/*
 * Pickup that hands its item to the PlayerController of a Player-tagged collider and removes
 * itself only if the player accepts the item.
 */
using UnityEngine;

public class Scr_Collectable : MonoBehaviour
{
    [SerializeField] private ItemStats item;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            PlayerController player = other.GetComponent<PlayerController>();
            if (player != null)
                if (player.TryAddItem(item))
                    Destroy(gameObject);
        }
    }
}
