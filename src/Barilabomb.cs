/*
 * Stationary enemy that fires a cannonball every few seconds and explodes some time after an
 * active slash kills it. Update hands control to UpdateFall while falling. Otherwise it counts
 * attackTime down, and each time the countdown expires it either starts the fall animation when
 * DetectFall reports a drop or runs Shoot. Die sets the inherited die flag, which stops the
 * attacks. AddExplosion then restores the material and, unless the enemy fell meanwhile, damages
 * the player and nearby ground tiles, then destroys the object 2.5 s after the kill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Barilabomb : Enemy {
    bool canMove = false;
    Vector2 direction;
    public GameObject ExplosionWhenDie;

    public float speed = 0.03f;
    public float startDirectionTime = 2f;
    float directionTime = -0.15f;		//Store the current value of directionTime.

    public GameObject cannonball;
    public float timeBetweenAttack = 2f;
    /// <summary>
    /// Countdown to the next shot: the first shot comes after this starting value, and later ones
    /// after timeBetweenAttack.
    /// </summary>
    public float attackTime = 2f;

    public GameObject fallCollision;
    BoxCollider2D fallCollisionBox2D;

    Vector2 knockbackDirection;
    float knockbackTime = 0f;

    public AudioClip soundSpawn;
    public AudioClip soundExplode;
    public AudioClip soundFire;

    public Material whiteMaterial;
    public AudioClip hitSound;

    // Use this for initialization
    protected override void Start () {
        animator = GetComponent<Animator>();
        // Adds 0 to 1 s, so with the default each instance fires every 2 to 3 s and enemies
        // spawned together drift out of step.
        timeBetweenAttack += Random.value;

        base.Start();

        fallCollisionBox2D = fallCollision.GetComponent<BoxCollider2D>();

        UpdateSortingLayer();

        SoundManager.instance.RandomizeSfx(soundSpawn);
    }

    // Update is called once per frame
    void Update () {
        if(fall) {
            UpdateFall();
            return;
        }
        if(!die) {
            if(attackTime <= 0f) {
                attackTime = timeBetweenAttack;
                // The drop check runs only when the countdown expires, so a barilabomb over a hole
                // starts falling at its next attack instead of shooting.
                if(DetectFall(fallCollisionBox2D)) {
                    animator.SetBool("fall", true);
                } else {
                    StartCoroutine(Shoot());
                }
            } else {
                attackTime -= Time.deltaTime;
            }
        }
    }

	protected void UpdateMove() {
        //Check for fall

        if(DetectFall(fallCollisionBox2D)) {
            animator.SetBool("fall", true);
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
		if (!die) {
			if (other.tag == "Attack"){
				Debug.Log ("Contact by attack");
				if (other.GetComponent<Slash> ().isActive ()) {
                    SoundManager.instance.PlaySingle(hitSound);
                    // White flash; AddExplosion puts baseMaterial back 0.1 s later.
                    spriteRenderer.material = whiteMaterial;
                    if (Camera.main.GetComponent<CameraManager>())
                        Camera.main.GetComponent<CameraManager>().CameraShake(Time.fixedDeltaTime, 0.1f);
                    GameManager.instance.QuickPause();

                    Debug.Log ("Die by attack");
					Die ();
				}
			}
		}
	}

    IEnumerator Shoot() {
        animator.SetTrigger("shoot");
        SoundManager.instance.RandomizeSfx(soundFire);
        yield return new WaitForSeconds(0.2f);
        // The shot appears 0.2 s after the animation trigger, 0.2 units above the enemy. It is not
        // parented, so destroying the enemy leaves it in place.
        Instantiate(cannonball, new Vector3(transform.position.x, transform.position.y + 0.2f, 0.0f), Quaternion.identity);
        yield return null;
    }

    protected override void DieByFall() {
        Destroy(gameObject);
    }

    protected void Die() {
		die = true;
		animator.SetTrigger ("Die");
		StartCoroutine(AddExplosion ());
	}
	IEnumerator AddExplosion() {
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.material = baseMaterial;
        yield return new WaitForSeconds(1.9f);
        // If the enemy began falling during the 2 s fuse, there is no explosion or damage, but the
        // object is still destroyed below.
        if (!fall) {
            SoundManager.instance.RandomizeSfx(soundExplode);

            GameObject explosion = Instantiate(ExplosionWhenDie, new Vector3(transform.position.x, transform.position.y + 0.7f, 0.0f), Quaternion.identity);
            explosion.transform.SetParent(transform);
            spriteRenderer.enabled = false;
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            Bounds explosionBounds = GetComponent<Collider2D>().bounds;
            // Expand adds 1.1 to the collider's size on each axis, so the blast reaches 0.55 units
            // past each edge.
            explosionBounds.Expand(1.1f);
            if (player && explosionBounds.Intersects(player.GetComponent<Collider2D>().bounds)) {
                player.GetComponent<Player>().Hit(0.5f, transform.position);
            }
            // On detruit les blocs et on recup ceux /!\ l'explosion 
            GameObject[] grounds = GetGrounds(boxCollider);
            if (grounds != null) {
                foreach (GameObject ground in grounds) {
                    if (ground != null) {
                        GroundTile groundTile = ground.GetComponent<GroundTile>();
                        // Each ground tile returned for boxCollider takes 2 damage, twice what a
                        // bombino deals.
                        groundTile.UpdateDamage(2);
                    }
                }
            }
        }
      
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
        yield return null;
	}

}
