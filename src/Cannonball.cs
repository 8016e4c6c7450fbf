using UnityEngine;

/// <summary>
/// Barilabomb's shot: flies toward where the player stood when it was fired and hits him.
/// </summary>
public class Cannonball : MonoBehaviour
{
    public float speed = 0.08f;
    public float lifeTime = 4f;
    Vector2 direction;

    void Start()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            direction = player.transform.position - transform.position;
            direction.Normalize();
        }
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        Vector2 currentPos = transform.position;
        transform.position = currentPos + direction * speed * Time.deltaTime * GameManager.instance.universalSpeed;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<Player>().Hit(0.5f, transform.position);
            Destroy(gameObject);
        }
    }
}
