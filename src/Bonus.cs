using UnityEngine;

/// <summary>
/// A coin, diamond or heart lying on a tile: the player picks it up by touching it.
/// </summary>
public class Bonus : MonoBehaviour
{
    public int golds = 0;
    public float life = 0;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Player player = other.GetComponent<Player>();
            // Nothing is picked up while the player falls or explodes.
            if (player.CanTakeBonus())
            {
                GameObject.Find("Hud").GetComponent<Hud>().golds += golds;
                if (life > 0)
                {
                    player.UpdateLife(life, false);
                }
                Destroy(gameObject);
            }
        }
    }
}
