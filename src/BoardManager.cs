/*
 * Builds the tiled arena and keeps it populated while the game runs. SetupScene lays out the floor
 * under a "Board" parent and fills the list of interior cells. It then starts two coroutines that
 * each restart themselves when done: AddUnits spawns enemies on random Ground-tagged tiles, and
 * AddBonus drops pickups on them. Both read cptEnemy, the running count of spawned enemies.
 * AddUnits raises that count and uses it with waitTime to pace the waves and pick enemy types, and
 * AddBonus uses it to hand out more valuable pickups as the game goes on.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Random = UnityEngine.Random;
using UnityEngine;

public class BoardManager : MonoBehaviour
{

    [Serializable]
    public class Count {
        public int minimum;
        public int maximum;

        public Count (int min, int max)
        {
            minimum = min;
            maximum = max;
        }
    }


    public int columns = 8;
    public int rows = 8;

    public GameObject playerSpawn;
    public GameObject[] hayTiles;
    public GameObject[] grassTiles;
    public GameObject[] rockTiles;
    public GameObject[] wallTiles;
    public GameObject hammerTile;

    public GameObject enemyBombino;
    public GameObject enemyBarilabomb;
    public GameObject enemyMinouche;

    public GameObject smallCoin;
    public GameObject coin;
    public GameObject diamond;
    public GameObject heart;

    private Transform boardHolder;
    /// <summary>
    /// Interior cells not yet handed out by RandomPosition.
    /// </summary>
    private List <Vector3> gridPositions = new List <Vector3>();
    public int cptEnemy = 0;

	/// <summary>
	/// Seconds AddUnits waits before each spawn attempt; it shrinks as enemies spawn and is reset
	/// when a phase ends.
	/// </summary>
	float waitTime = 4f;

    void InitialiseList ()
    {
        // Cells skip the outer ring: with 8 columns and 8 rows, x and y run from 1 to 6, giving 36
        // positions.
        gridPositions.Clear ();

        for(int x = 1; x < columns-1; x++)
        {
            for(int y = 1; y < rows-1; y++)
            {
                gridPositions.Add (new Vector3(x, y, 0f));
            }
        }
    }

    void BoardSetup ()
    {
        boardHolder = new GameObject ("Board").transform;

        for(int x = 0; x < columns; x++)
        {	
			// Starts at -1, so one extra row is laid below row 0.
			for(int y = -1; y < rows; y++)
            {
                GameObject t;
                bool spawnPrincipal = false;

                // Zones are tested in order and the first match wins: the 2x2 spawn block at x
                // 8-9, y 2-3, then an inner area of 80% rock, a ring of 30% rock, the outer edges
                // of 50% hay, and 20% rock elsewhere. For example, (6, 0) matches the inner area
                // before the y <= 1 edge rule is reached, so it is never hay.
                if ((x == 8 && y == 3) || (x == 9 && y == 3) || (x == 8 && y == 2) || (x == 9 && y == 2)) {
                    t = playerSpawn;
                    spawnPrincipal = true;
                } else if (x >= 6 && x<=11 && y>=0 && y<=5) {
                    if (Random.value < 0.8)
                        t = rockTiles[Random.Range(0, rockTiles.Length)];
                    else
                        t = grassTiles[Random.Range(0, grassTiles.Length)];
                } else if(x >= 4 && x <= 13 && y >= 1 && y <= 6) {
                    if (Random.value < 0.3) 
                        t = rockTiles[Random.Range(0, rockTiles.Length)];
                    else
                        t = grassTiles[Random.Range(0, grassTiles.Length)];
                } else if(x >= 14 || x <= 2 || y >= 7 || y <= 1) {
                    if (Random.value < 0.5)
                        t = hayTiles[Random.Range(0, hayTiles.Length)];
                    else
                        t = grassTiles[Random.Range(0, grassTiles.Length)];
                } else {
                    if (Random.value < 0.2)
                        t = rockTiles[Random.Range(0, rockTiles.Length)];
                    else
                        t = grassTiles[Random.Range(0, grassTiles.Length)];
                }

                // Spawn cells and the block x 6-11, y 1-6 are always placed. Any other cell is
                // placed 97% of the time; otherwise it gets a hammer tile 20% of the time or stays
                // empty, about 2.4% of those cells. This block sits one row above the 80% rock
                // area, so (7, 0) can be missing while (7, 6) never is.
                if (spawnPrincipal || (x >= 6 && x <= 11 & y>=1 && y<=6) || Random.value < 0.97) {
                    GameObject instance = Instantiate(t, new Vector3(x, y, 0f), Quaternion.identity);
                    instance.transform.SetParent(boardHolder);
                } else {
                    if (Random.value < 0.2f) {
                        GameObject instance = Instantiate(hammerTile, new Vector3(x, y, 0f), Quaternion.identity);
                        instance.transform.SetParent(boardHolder);
                    }
                }
            }
        }
    }

    Vector3 RandomPosition () {
        // Removing the chosen cell means no position is handed out twice. On an empty list
        // Random.Range(0, 0) returns 0 and the index is out of range, so callers must ask for no
        // more positions than remain.
        int randomIndex = Random.Range (0, gridPositions.Count);
        Vector3 randomPosition = gridPositions[randomIndex];
        gridPositions.RemoveAt (randomIndex);
        return randomPosition;
    }

    void LayoutObjectAtRandom (GameObject[] tileArray, int minimum, int maximum)
    {
        // The integer Random.Range excludes its upper bound, hence the +1: (1, 3) places 1, 2 or 3
        // objects.
        int objectCount = Random.Range (minimum, maximum+1);
        for(int i = 0; i < objectCount; i++)
        {
            Vector3 randomPosition = RandomPosition();
            GameObject tileChoice = tileArray[Random.Range (0, tileArray.Length)] ;
            Instantiate(tileChoice, randomPosition, Quaternion.identity);
        }
    }


    public void SetupScene (int level)
    {
        BoardSetup ();
        InitialiseList ();

        StartCoroutine(AddUnits());

        StartCoroutine(AddBonus());
    }

    public void AddWoodGround(Vector3 position) {
        StartCoroutine(AddWoodGroundDelay(position));
    }

    protected IEnumerator AddWoodGroundDelay(Vector3 pos) {
        // Waits 0 to 40 s before placing a hammer tile at pos.
        yield return new WaitForSeconds(Random.value * 40);

        Instantiate(hammerTile, new Vector3(pos.x, pos.y, 0.0f), Quaternion.identity);

        yield return null;
    }

    protected IEnumerator AddBonus() {
        yield return new WaitForSeconds(1f + Random.value * 3);
        GameObject[] bonus = GameObject.FindGameObjectsWithTag("Bonus");
        // Allows at most 3 pickups on the map, or 5 once 8 enemies have been spawned.
        if(bonus != null && bonus.Length < (cptEnemy < 8 ? 3 : 5)) {

            Player player = FindObjectOfType<Player>();

            GameObject[] grounds = GameObject.FindGameObjectsWithTag("Ground");
            int positionRandom = (int)(Random.value * (grounds.Length-1));
            while (grounds[positionRandom] == null) {
                positionRandom = (int)(Random.value * (grounds.Length-1));
            }
            GroundTile g = grounds[positionRandom].GetComponent<GroundTile>();

            float rand = Random.value;
            // A hurt player gets a heart 30% of the time; otherwise a second roll gives a coin 30%
            // of the time, 21% overall. At full life a single roll picks the tier. Below 0.05 it
            // gives the best pickup for the progress, for example a coin at cptEnemy 10. Below 0.2
            // it gives a small coin until 15 enemies, then a coin. Below 0.4 it gives a small coin
            // only before 15, and otherwise nothing.
            if (player != null && player.GetLife() < player.GetMaxLife()) {
                if (rand < 0.3f) {
                    g.AddBonus(heart);
                } else if(Random.value < 0.3f) {
                    g.AddBonus(cptEnemy < 15 ? smallCoin : coin);
                }
            } else if (rand < 0.05f) {
                g.AddBonus(cptEnemy < 5 ? smallCoin : cptEnemy < 20 ? coin : diamond);
                
            } else if (rand < 0.2f) {
                g.AddBonus(cptEnemy < 15 ? smallCoin : coin);
            } else if (rand < 0.4f && cptEnemy < 15) {
                g.AddBonus(smallCoin);
            }
        }
        // Each run starts its successor and then ends, so a single chain keeps running for the
        // object's lifetime.
        StartCoroutine(AddBonus());
    }

    protected IEnumerator AddUnits() {
        yield return new WaitForSeconds(waitTime);
        GameObject[] grounds = GameObject.FindGameObjectsWithTag("Ground");
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        bool enemyAdded = false;
        int positionRandom;
        if (grounds.Length >= 1) {

            // Picks an index from 0 to Length-1 and retries until that array entry is not null.
            positionRandom = (int)(Random.value * (grounds.Length - 1));
            while ( grounds[positionRandom] == null ) {
                positionRandom = (int)(Random.value * (grounds.Length-1));
            }
            GroundTile g = grounds[positionRandom].GetComponent<GroundTile>();

            // Spawn counts 2 and 4 always give a Minouche, ahead of the phase rules below and
            // without their live-enemy caps.
            if (cptEnemy == 2 || cptEnemy == 4) {
                if (g.AddMinouche(enemyMinouche)) {
                    cptEnemy += 1;
                    enemyAdded = true;
                }
            } else {
                // Phases are set by spawn count, each with a cap on live enemies: below 15 (5
                // alive), 25 (8), 50 (15), then a 50-alive limit. When a cap is hit, the later
                // branches are tried in order, so at count 10 with 5 alive the second phase's
                // rules spawn instead. The count rises only when an Add call succeeds, so a
                // refused spawn is retried as the same type on another tile.
                if (cptEnemy < 15 && enemies.Length < 5) {
                    if (cptEnemy == 6 || cptEnemy == 9 || cptEnemy == 11) {
                        if (g.AddBarilabomb(enemyBarilabomb)) {
                            cptEnemy += 1;
                            enemyAdded = true;
                        }
                    } else {
                        if (g.AddBombino(enemyBombino)) {
                            cptEnemy++;
                            enemyAdded = true;
                            // waitTime starts at 4. The first Bombino, spawned with no enemies
                            // alive, brings the count to 1 and cuts 0.5 here and 0.5 below, so the
                            // next wait is 3 s.
                            if (cptEnemy == 5 || cptEnemy == 10 || enemies.Length <2)
                                waitTime -= 0.5f;
                        }
                    }
                    if (enemies.Length <= 2 && waitTime > 2f)
                        waitTime -= 0.5f;
                    if (cptEnemy >= 15)
                        waitTime = 3;
                } else if (cptEnemy < 25 && enemies.Length < 8) {
                    // Multiples of 3 are tested first, so count 21 spawns a Minouche rather than a
                    // Barilabomb.
                    if (cptEnemy %3 == 0) {
                        if (g.AddMinouche(enemyMinouche)) {
                            cptEnemy += 1;
                            enemyAdded = true;
                        }
                    } else if(cptEnemy % 7 == 0) {
                        if (g.AddBarilabomb(enemyBarilabomb)) {
                            cptEnemy += 1;
                            enemyAdded = true;
                        }
                    } else {
                        if (g.AddBombino(enemyBombino)) {
                            cptEnemy += 1;
                            enemyAdded = true;
                        }
                    }
                    if (enemies.Length <= 2 && waitTime > 2f)
                        waitTime -= 0.5f;
                    if (cptEnemy >= 25)
                        waitTime = 3;
                } else if (cptEnemy < 50 && enemies.Length < 15) {
                    // Likewise, 36 gives a Barilabomb because %9 is checked before %4.
                    if (cptEnemy %9 == 0) {
                        if (g.AddBarilabomb(enemyBarilabomb)) {
                            cptEnemy += 1;
                            enemyAdded = true;
                        }
                    } else if (cptEnemy %4 == 0) {
                        if (g.AddMinouche(enemyMinouche)) {
                            cptEnemy += 1;
                            enemyAdded = true;
                        }
                    } else {
                        if (g.AddBombino(enemyBombino)) {
                            cptEnemy += 1;
                            enemyAdded = true;
                        }
                    }
                    if (cptEnemy >= 50)
                        waitTime = 1.5f;
                } else {
                    if (enemies.Length < 50) {
                        // Past 50 spawns, each attempt shortens the wait by 0.1 until it is about
                        // 1 s.
                        if (waitTime > 1)
                            waitTime -= 0.1f;
                        if (cptEnemy %5 == 0) {
                            if (g.AddBarilabomb(enemyBarilabomb)) {
                                cptEnemy += 1;
                                enemyAdded = true;
                            }
                        } else if (cptEnemy %3 == 0) {
                            if (g.AddMinouche(enemyMinouche)) {
                                cptEnemy += 1;
                                enemyAdded = true;
                            }
                        } else {
                            if (g.AddBombino(enemyBombino)) {
                                cptEnemy += 1;
                                enemyAdded = true;
                            }
                        }
                    }
                }
            }
        }
        // Each successful spawn has a 50% chance of also dropping a pickup on another random tile:
        // a coin 30% of the time, otherwise a small coin.
        if (enemyAdded) {
            if (Random.value < .5) {
                positionRandom = (int)(Random.value * (grounds.Length - 1));
                while (grounds[positionRandom] == null) {
                    positionRandom = (int)(Random.value * (grounds.Length-1));
                }
                GroundTile g = grounds[positionRandom].GetComponent<GroundTile>();
                g.AddBonus(Random.value < 0.3f ? coin : smallCoin);
            }
        }

        StartCoroutine (AddUnits());
    }
}
