using System.Collections;
using UnityEngine;

/// <summary>
/// A floor tile: takes explosion damage and breaks into a hole, carries bonuses, and lets enemies
/// appear on it after a warning.
/// </summary>
public class GroundTile : MonoBehaviour
{
    // Hits the tile takes before it breaks.
    public int life = 1;
    public GameObject warning;

    public void UpdateDamage(int damage)
    {
        life -= damage;
        // A broken tile leaves a hole; the BoardManager brings a wood tile back there later.
        if (life <= 0)
        {
            GameManager.instance.GetComponent<BoardManager>().AddWoodGround(transform.position);
            Destroy(gameObject);
        }
    }

    public void AddBonus(GameObject bonus)
    {
        // As a child, the bonus goes with the tile when it breaks.
        GameObject instance = Instantiate(bonus, transform.position, Quaternion.identity);
        instance.transform.SetParent(transform);
    }

    public bool AddBombino(GameObject enemy)
    {
        return AddEnemy(enemy);
    }

    public bool AddMinouche(GameObject enemy)
    {
        return AddEnemy(enemy);
    }

    public bool AddBarilabomb(GameObject enemy)
    {
        return AddEnemy(enemy);
    }

    /// <summary>
    /// No enemy appears within 2 units of the player; else the warning shows and the enemy comes
    /// when it goes.
    /// </summary>
    bool AddEnemy(GameObject enemy)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player && Vector3.Distance(player.transform.position, transform.position) < 2)
        {
            return false;
        }
        StartCoroutine(Spawn(enemy));
        return true;
    }

    IEnumerator Spawn(GameObject enemy)
    {
        Instantiate(warning, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(1.5f);
        Instantiate(enemy, transform.position, Quaternion.identity);
    }
}
