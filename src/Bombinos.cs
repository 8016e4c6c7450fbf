/*
 * Wandering bomb enemy that walks in random axis-aligned steps, dies to an active slash and
 * explodes after a fuse. StartMove enables walking 0.6 s after spawn. From then on, Update either
 * re-picks a direction when directionTime runs out or moves one step. UpdateMove forces an
 * immediate re-pick when the ground ahead would make it fall. Once dead it no longer walks, but
 * SetKnockback can still slide it for 0.2 s while AddExplosion runs the fuse, damages the player
 * and ground, and destroys it 2.9 s after Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bombinos : Enemy {
    bool canMove = false;
    Vector2 direction;
    public GameObject ExplosionWhenDie;

    public float speed = 0.03f;
    public float startDirectionTime = 2f;
    /// <summary>
    /// Starts below zero so the first Update after canMove picks a direction at once.
    /// </summary>
    float directionTime = -0.15f;		//Store the current value of directionTime.

    public GameObject fallCollision;
    BoxCollider2D fallCollisionBox2D;

    Vector2 knockbackDirection;
    float knockbackTime = 0f;

    public AudioClip soundSpawn;
    public AudioClip soundExplode;

    Vector2 reduceknockbackVector;

    public Material whiteMaterial;
    public AudioClip hitSound;

    // Use this for initialization
    protected override void Start () {
        animator = GetComponent<Animator>();

        base.Start();

        fallCollisionBox2D = fallCollision.GetComponent<BoxCollider2D>();
        StartCoroutine (StartMove ());
        UpdateSortingLayer ();
        // Knockback velocity is multiplied by 0.6 each frame, so a push of (10, 0) becomes 6, then
        // 3.6, then 2.16.
        reduceknockbackVector = new Vector2 (0.6f,0.6f);

        SoundManager.instance.RandomizeSfx(soundSpawn);
    }

    // Update is called once per frame
    void Update () {
        if(fall) {
            UpdateFall();
            return;
        }
        if (!die && canMove) {
			if(directionTime <= 0){
				UpdateDirection ();
			}else{
				directionTime -= Time.deltaTime;
				UpdateMove ();
			}

		}
		// Knockback plays out only after death, moving the dying bomb before it explodes.
		if(die && knockbackTime > 0 ){ 
			knockbackTime -=Time.deltaTime;
			KnockbackMove ();
		}
	}

    public void SetKnockback(Vector2 knockback) {
        // A new push is ignored until the current 0.2 s one has run out.
        if (knockbackTime <= 0) {
            Debug.Log("bombe dashé " + knockback);
            knockbackDirection = knockback;
            knockbackTime = 0.2f;
        }
    }

	protected void UpdateDirection(){
		directionTime = startDirectionTime;
		float rand = Random.value;
		// Each of the four directions has 25% odds; only the horizontal ones flip the sprite to
		// face the way it walks.
		if (rand < .25f) {
			direction = new Vector2 (speed, 0);
			if (!facingRight)
				Flip ();
		} else if (rand < .5f) {
			direction = new Vector2 (-speed, 0); 
			if (facingRight)
				Flip ();
		} else if (rand < .75f) {
			direction = new Vector2 (0, speed); 
		} else {
			direction = new Vector2 (0, -speed);
		}
    }

	protected void KnockbackMove() {
		Vector2 position = transform.position;

		// When adding the raw push would carry it past y 8.1 while moving up, the whole knockback
		// is cancelled, x included.
		if (transform.position.y + knockbackDirection.y> 8.1f && knockbackDirection.y >0f) {
			knockbackDirection.y = 0;
			knockbackDirection.x = 0;
		}

		Vector2 newPosition = position + knockbackDirection * Time.deltaTime * GameManager.instance.universalSpeed;
		knockbackDirection *= reduceknockbackVector;
		transform.position = newPosition;

        if(DetectFall(fallCollisionBox2D)) {
            animator.SetBool("fall", true);
        }
    }

	protected void UpdateMove() {
		Vector2 position = transform.position;
		// At the y 8.1 limit an upward direction becomes zero, so the bomb stands still until the
		// next re-pick.
		if (transform.position.y + direction.y> 8.1f && direction.y > 0) {
			direction.y = 0;
		}
		// Looks five steps ahead from the fall collider's centre, which is 0.15 units at speed
		// 0.03. A drop there makes directionTime negative, so the next Update picks a new
		// direction instead of stepping.
		Vector2 lookAhead = fallCollisionBox2D.bounds.center + new Vector3(direction.x*5, direction.y*5, 0);
		if (CanFall(lookAhead)) {
			directionTime = -15;
		} else {
			Vector2 newPosition = position + direction * Time.deltaTime * GameManager.instance.universalSpeed;
			transform.position = newPosition;
			UpdateSortingLayer ();
		}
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
    protected override void DieByFall() {
        Destroy(gameObject);
    }

    protected void Die() {
		die = true;
		animator.SetBool ("dead", true);
		StartCoroutine(AddExplosion ());
	}

    IEnumerator StartMove() {
        yield return new WaitForSeconds(0.6f);
        canMove = true;
    }

    IEnumerator AddExplosion() {
		yield return new WaitForSeconds(0.1f);
        spriteRenderer.material = baseMaterial;
        // If the bomb started falling during the fuse, it neither explodes nor deals damage, but
        // it is still destroyed 0.9 s later.
        yield return new WaitForSeconds(1.9f);
        if (!fall) {
            SoundManager.instance.RandomizeSfx(soundExplode);

            GameObject explosion = Instantiate(ExplosionWhenDie, new Vector3(transform.position.x, transform.position.y + 0.7f, 0.0f), Quaternion.identity);
            explosion.transform.SetParent(transform);
            spriteRenderer.enabled = false;

            GameObject player = GameObject.FindGameObjectWithTag("Player");
            Bounds explosionBounds = GetComponent<Collider2D>().bounds;
            // The blast box is the collider grown by 1.1 in size, and the player is hit with 0.5
            // if it overlaps the player's collider.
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
                        // Each ground tile returned for boxCollider takes 1 damage.
                        groundTile.UpdateDamage(1);
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.9f);
        Destroy(gameObject);                 
        yield return null;
	}

}
