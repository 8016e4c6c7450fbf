/*
 * An enemy that waits 0.6 s after spawning, then wanders in random axis-aligned steps, turning
 * away from holes and the arena edges, and falls when it loses ground. An active Slash kills it:
 * the sprite flashes white, the camera shakes, the game pauses briefly and a death sequence
 * starts. Two seconds after death it explodes, hurts the player if close, damages up to four
 * ground tiles beneath it and destroys itself. While dead, a player dash can push it with a
 * knockback that shrinks each frame. Update picks its work from the fall, die and canMove flags
 * that these paths set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Minouche : Enemy {

	public float speed = 0.03f;
	public float startDirectionTime = 2.0f;
	/// <summary>
	/// Starting below zero makes the first frame after canMove pick a direction at once.
	/// </summary>
	private float directionTime = -0.15f;
	private Vector2 direction;

	bool canMove;
	public GameObject ExplosionWhenDie;

	public GameObject fallCollision;
	private BoxCollider2D fallCollisionBox2D;

	private Vector2 knockbackDirection;
	private float knockbackTime;


	public AudioClip soundSpawn;
	public AudioClip soundExplode;

	private Vector2 reduceknockbackVector;

	public Material whiteMaterial;

	public AudioClip hitSound;

	protected override void Start()
	{
		animator = GetComponent<Animator>();
		base.Start();
		fallCollisionBox2D = fallCollision.GetComponent<BoxCollider2D>();

		StartCoroutine(StartMove());

		UpdateSortingLayer();

		// KnockbackMove multiplies the push by 0.75 per axis each frame, so a unit push shrinks to
		// about 0.056 after ten frames.
		reduceknockbackVector = new Vector2(0.75f, 0.75f);
		SoundManager.instance.RandomizeSfx(soundSpawn);
	}

	private void Update()
	{
		// A falling enemy only runs the shared fall motion; wandering and knockback are skipped.
		if (fall)
		{
			UpdateFall();
			return;
		}
		if (!die && canMove)
		{
			
			// When the timer runs out, or UpdateMove forces it to -1, that frame is spent choosing
			// a direction instead of moving.
			if (directionTime <= 0 )
			{
				UpdateDirection();
			}
			else
			{
				directionTime -= Time.deltaTime;
				UpdateMove();
			}
		}
		// Knockback only moves a dead enemy, for the 0.2 s set by SetKnockback.
		if (die && knockbackTime > 0)
		{
			knockbackTime -= Time.deltaTime;

			KnockbackMove();
		}
	}

	public void SetKnockback(Vector2 knockback)
	{
		// A push is ignored while one is still running, so repeated dash hits within 0.2 s don't
		// stack.
		if (knockbackTime <= 0)
		{
			Debug.Log("bombe dashé " + knockback);
			knockbackDirection = knockback;
			knockbackTime = 0.2f;
		}
	}

	protected void UpdateDirection()
	{
		directionTime = startDirectionTime;
		// Each direction has a one-in-four chance; for example r = 0.6 gives upward movement.
		// Horizontal choices flip the sprite to face the travel direction, and vertical ones keep
		// the current facing.
		float r = Random.value;

		if (r < 0.25f)
		{
			direction = new Vector2(speed, 0);
			if (!facingRight)
			{
				Flip();
			}
		}
		else if (r < 0.5f)
		{
			direction = new Vector2(-speed, 0);
			if (facingRight)
			{
				Flip();
			}
		}
		else if (r < 0.75f)
		{
			direction = new Vector2(0, speed);
		}
		else
		{
			direction = new Vector2(0, -speed);
		}
	}

	protected void KnockbackMove()
	{
		Vector2 currentPos = transform.position;

		// An upward push past y 8.1 cancels the whole knockback, not just its vertical part.
		if (transform.position.y + knockbackDirection.y > 8.1f && knockbackDirection.y > 0)
		{
			knockbackDirection.y = 0;
			knockbackDirection.x = 0;
		}
		
		Vector2 targetPos = currentPos + knockbackDirection * Time.deltaTime * GameManager.instance.universalSpeed;


		knockbackDirection *= reduceknockbackVector;

		transform.position = targetPos;

		// DetectFall also sets fall and starts the fall coroutine, so the next Update runs
		// UpdateFall.
		if (DetectFall(fallCollisionBox2D))
		{
			animator.SetTrigger("fall");
		}
	}

	protected void UpdateMove()
	{
		Vector2 currentPos = transform.position;

		if (transform.position.y + direction.y > 8.1f && direction.y > 0)
		{
			direction.y = 0;
		}

		// The probe sits five frames of raw direction ahead of the feet collider's centre; at
		// speed 0.03 moving right it checks 0.15 units to the right.
		Vector2 lookAhead = fallCollisionBox2D.bounds.center + new Vector3(direction.x*5, direction.y * 5, 0);
		Vector2 targetPos = currentPos + direction * Time.deltaTime * GameManager.instance.universalSpeed;

		// A hole five steps ahead forces a new direction next frame instead of the step.
		if (CanFall(lookAhead))
		{
			directionTime = -1;
		}
		else
		{
			transform.position = targetPos;
			UpdateSortingLayer();
		}
		if (DetectFall(fallCollisionBox2D))
		{
			animator.SetTrigger("fall");
		}

		// Outside x -0.4..16 and y -0.7..7.5, a new direction is rolled next frame; the step
		// already taken stays.
		if (transform.position.x < -0.4f || transform.position.x > 16.0f || transform.position.y > 7.5f || transform.position.y < -0.7f)
		{
			directionTime = -1;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!die)
		{
			if (other.tag == "Player")
			{
			}
			if (other.tag == "Attack")
			{
			Debug.Log("Contact by attack");
				// Only a slash whose active flag is set and whose component is enabled counts as a
				// kill.
				if (other.GetComponent<Slash>().isActive())
				{
				SoundManager.instance.PlaySingle(hitSound);

				spriteRenderer.material = whiteMaterial;
					if (Camera.main.GetComponent<CameraManager>())
					{
						Camera.main.GetComponent<CameraManager>().CameraShake(Time.fixedDeltaTime, 0.1f);
					}
					GameManager.instance.QuickPause();

				Debug.Log("Die by attack");

				Die();
				}
			}
		}
	}

	/// <summary>
	/// A fallen enemy is removed without exploding.
	/// </summary>
	protected override void DieByFall()
	{
		Destroy(gameObject);
	}

	protected void Die()
	{
		die = true;
		animator.SetTrigger("Die");
		StartCoroutine(AddExplosion());
	}

	IEnumerator StartMove()
	{
		yield return new WaitForSeconds(0.6f);
		canMove = true;

	}

	IEnumerator AddExplosion()
	{
	
		// The white flash lasts 0.1 s; the explosion follows 1.9 s later, two seconds after death.
		yield return new WaitForSeconds(0.1f);

		spriteRenderer.material = baseMaterial;

		yield return new WaitForSeconds(1.9f);
		// If the enemy started falling during the wait, the sound, the player damage and the tile
		// damage are all skipped.
		if (!fall){ 
		
		SoundManager.instance.RandomizeSfx(soundExplode);

		GameObject explosion = Instantiate(ExplosionWhenDie, new Vector3(this.transform.position.x, this.transform.position.y+0.7f, 0), Quaternion.identity);
		explosion.transform.SetParent(this.transform);

			spriteRenderer.enabled = false;

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		Bounds explosionBounds = GetComponent<Collider2D>().bounds;
		// Expand grows the box's size by 1.1 on each axis, which is 0.55 on each side.
		explosionBounds.Expand(1.1f);
		if (player && explosionBounds.Intersects(player.GetComponent<Collider2D>().bounds))
		{
			player.GetComponent<Player>().Hit(0.5f, transform.position);
		}


			// GetGrounds gives null when no tile touches, otherwise up to four tiles with trailing
			// empty slots.
			GameObject[] grounds = GetGrounds(boxCollider);
			if (grounds != null) { 
		
				foreach(GameObject ground in grounds)
				{
				if (ground != null){ 
					GroundTile groundTile = ground.GetComponent<GroundTile>();
					groundTile.UpdateDamage(1);
				}
			}
			}
		}
		yield return new WaitForSeconds(0.5f);
			Destroy(gameObject);


		yield return null;
	}
}
