/*
 * Drives the player: each frame reads the axes and the Dash and Attack buttons to give
 * accelerating walk, timed dashes that leave fading ghost sprites, and slash attacks. Update works
 * as a small state machine over onDash and onAttack, and a fall overrides everything else.
 * Touching an enemy either knocks a dead bomb away during a dash or costs half a heart, grants
 * brief invincibility and pushes the player back. At zero life a delayed GameOver scene load
 * stores killed enemies plus gold in PlayerPrefs, and every life change is pushed to the Hud.
 */
using UnityEngine;

/// <summary>
/// Gere le player
/// </summary>
public class Player : MovingObject
{

	[Tooltip("Player Movement speed")]
	public float speed = 0.3f;
	public float dashSpeed = 0.5f;
	public float increaseSpeed = 0.01f;
	public float initSpeed = 0.03f;
	public float maxSpeed = 0.09f;

	/// <summary>
	/// Negative at start so the first dash is allowed.
	/// </summary>
	private float coldownDash = -1;
	public float dashTime = 0;
	public float startDashTime = 0.05f;

	private Animator animator;

	bool onDash = false;
	float coldownAttack = 0;
	bool onAttack = false;


	public GameObject fallCollision;
	private BoxCollider2D fallCollisionBox2D;

	Vector2 dashVector;
	public Slash AttackSlash;

	private float life = 3;
	public float maxLife = 3;

	private System.Collections.Generic.List<GameObject> trailParts = new System.Collections.Generic.List<GameObject>();
	private System.Collections.Generic.List<GameObject> tmpTrailParts = new System.Collections.Generic.List<GameObject>();

	private Vector2 startPosition;

	public AnimationCurve invincibilityBlinkCurve;
	public float invicibilityTimeOnHit = 0.5f;
	private float invincibilityTimeLeft = 0;

	public AudioClip soundAttack;
	public AudioClip soundDash;
	public AudioClip soundFall;
	public AudioClip soundHit;

	private bool explode = false;


	protected override void Start()
	{

		life = maxLife;
		animator = GetComponent<Animator>();
		speed = initSpeed;


		base.Start();
		startPosition = transform.position;
		fallCollisionBox2D = fallCollision.GetComponent<BoxCollider2D>();
		
		dashTime = startDashTime;

	}

	private void Update()
	{
		// Cooldowns and ghost fading keep running even while falling.
		UpdateColdown();

		if (fall)
		{
			UpdateFall();
			return;
		}

		UpdateInvincibilityOnHit();


		// After a lethal enemy hit, input stops while GoToGameOver waits.
		if (explode){
			return;
		}

		float horizontal = 0;
		float vertical = 0;
		bool dash = false;
		bool attack = false;


		// In the normal state the player can walk and then dash or attack in the same frame.
		if (!fall && !onDash && !onAttack)
		{
			horizontal = Input.GetAxisRaw("Horizontal");
			vertical = Input.GetAxisRaw("Vertical");

			dash = Input.GetButton("Dash");
			attack = Input.GetButtonDown("Attack");

		 	UpdateMoveInput(horizontal, vertical);
			if (dash)
			{
				UpdateInputDash(horizontal, vertical);
			}

			if (attack)
			{
				UpdateInputAttack();
			}
		}else if (!onAttack && onDash){

			 // The fall check waits for the end of the dash, because AttemptMove skips it while
			 // dashing; a dash can cross a hole if it lands on ground.
			 if (dashTime <= 0)
			{
				dashTime = startDashTime;
				animator.SetBool("dash", false);
				onDash = false;

				if (DetectFall(fallCollisionBox2D))
				{
					SoundManager.instance.RandomizeSfx(soundFall);

					animator.SetTrigger("fall");		
				}
			}
			else
			{
				dashTime -= Time.deltaTime;
				AttemptMove(dashVector.x, dashVector.y);
				SpawnTrailPart();
				
			}
			// An attack may start in the middle of a dash.
			attack = Input.GetButtonDown("Attack");
			if (!onAttack && attack){
				UpdateInputAttack();
			}
		
		}else if (onAttack){

			// While attacking, the dash neither moves nor counts down; here it only ends if its
			// timer had already run out.
			if (onDash && dashTime <= 0){
				dashTime = startDashTime;
				animator.SetBool("dash", false);
				onDash = false;

				if (DetectFall(fallCollisionBox2D))
				{
					SoundManager.instance.RandomizeSfx(soundFall);
					animator.SetTrigger("fall");
				}
			}

			// The attack ends when Slash disables itself after its animation.
			if (!AttackSlash.enabled)
			{
				animator.SetBool("attack", false);
				onAttack = false;
			}

		}
	}

	private void UpdateColdown()
	{
		// Each cooldown only ticks once its own action is over.
		if (coldownDash > 0 && !onDash)
		{
			coldownDash -= Time.deltaTime;
		}
		if (coldownAttack > 0 && !onAttack)
		{
			coldownAttack -= Time.deltaTime;
		}

		if (trailParts != null){
			UpdateTrailPart();

		}
	}


	private void UpdateInvincibilityOnHit(){
		if (invincibilityTimeLeft > 0)
		{
			Color currentColor;
			invincibilityTimeLeft -= Time.deltaTime;

			// After the red hit tint, the colour eases back to white by 4 × deltaTime per frame.
			currentColor = Color.Lerp(spriteRenderer.color, new Color(1,1,1), Time.deltaTime*4);

			// The timer is set to the blink length plus 0.1, so with 0.5 the sprite stays opaque
			// for 0.1 s and then blinks for 0.5 s as the curve is read from 0 to 0.5.
			if (invincibilityTimeLeft > 0 && invincibilityTimeLeft < invicibilityTimeOnHit){
				currentColor.a = invincibilityBlinkCurve.Evaluate(invicibilityTimeOnHit - invincibilityTimeLeft);
			}else{
				currentColor.a = 1;

			}
			spriteRenderer.color = currentColor;
		}

	}
	private void UpdateMoveInput(float horizontal, float vertical)
	{
		bool hasMove = false;
		// Holding a direction adds increaseSpeed each frame; with the defaults, 0.03 reaches 0.09
		// in about six frames. Releasing resets to initSpeed.
		if (horizontal != 0 || vertical != 0)
		{
			hasMove = true;
			if (speed < maxSpeed)
			{
				speed += increaseSpeed;
			}
		}
		else
		{
			speed = initSpeed;
		}

		horizontal *= speed;
		vertical *= speed;

		// A factor of 0.7 (about 1/√2) stops diagonals being faster: 0.09 on each axis becomes
		// 0.063.
		if (horizontal != 0 && vertical != 0)
		{
			horizontal *= 0.7f;
			vertical *= 0.7f;
		}

		if (hasMove)
		{
			animator.SetTrigger("move");

			if (horizontal > 0 && !facingRight)
			{
				Flip();
			}
			else if (horizontal < 0 && facingRight)
			{
				Flip();
			}


			AttemptMove(horizontal, vertical);
		}
		animator.SetBool("move", hasMove);
	}

	private void UpdateInputDash(float horizontal, float vertical)
	{
		// A dash needs a held direction and a finished cooldown.
		if (horizontal == 0 && vertical == 0 || coldownDash > 0)
		{
			return;
		}


		float finalSpeed = dashSpeed;
		if (horizontal != 0 && vertical != 0)
		{
			finalSpeed *= 0.7f;
		}
		dashVector = new Vector2(horizontal * finalSpeed, vertical * finalSpeed);
		onDash = true;
		// The cooldown is fifteen frames of the current frame time (0.25 s at 60 fps) and only
		// counts down after the dash ends.
		coldownDash = Time.deltaTime * 15;
		animator.SetBool("dash", true);


		SoundManager.instance.RandomizeSfx(soundDash);
	}


	private void UpdateInputAttack()
	{
		if (coldownAttack > 0)
		{
			return;
		}

		onAttack = true;
		coldownAttack = Time.deltaTime * 5;
		animator.SetBool("attack", true);
		AttackSlash.Activate(facingRight, transform.position);
		SoundManager.instance.RandomizeSfx(soundAttack);
	}

	protected void AttemptMove(float xDir, float yDir)
	{
		if (transform.position.y + yDir > 8.1f && yDir > 0)
		{
			yDir = 0;
		}

		Vector2 lookAhead = fallCollisionBox2D.bounds.center + new Vector3(xDir * 5, yDir * 5, 0);
		// With no ground five steps ahead, walking speed halves every frame; the player slows near
		// an edge but is not stopped.
		if (CanFall(lookAhead))
		{
			speed *= 0.5f;
		}


		Vector2 currentPos = transform.position;
		Vector2 targetPos = currentPos + new Vector2(xDir, yDir) * Time.deltaTime * GameManager.instance.universalSpeed;


		transform.position = targetPos;
		UpdateSortingLayer();
		// While dashing, falls are left to the end-of-dash check in Update.
		if (!onDash &&  DetectFall(fallCollisionBox2D))
		{
				SoundManager.instance.RandomizeSfx(soundFall);
			animator.SetTrigger("fall");
		}
	}

	private void move(Vector2 targetPosition){

			transform.position = targetPosition;
			UpdateSortingLayer();

	}

	protected void UpdateSortingLayer()
	{
		// The 0.4 offset places the player behind objects at the same height: y 2 gives 76 against
		// an enemy's 80.
		spriteRenderer.sortingOrder = (int)(100 - (transform.position.y + 0.4) * 10);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Enemy")
		{

				if (!fall)
				{

				Enemy enemy = other.GetComponent<Enemy>();

				// Dashing into a dead enemy ends the dash and pushes a Bombinos or Minouche away
				// along the unit vector from the player to it.
				if (onDash && enemy && enemy.IsDead ){

					if (Camera.main.GetComponent<CameraManager>())
					{
						Camera.main.GetComponent<CameraManager>().CameraShake(Time.deltaTime, 0.05f);
					}
					SoundManager.instance.PlaySingle(soundAttack);

					dashTime = startDashTime;
					animator.SetBool("dash", false);
					onDash = false;

					Bombinos bombinos = other.GetComponent<Bombinos>();
					if (bombinos != null)
					{
						Vector2 direction = new Vector2(other.transform.position.x - transform.position.x, other.transform.position.y - transform.position.y);
						direction.Normalize();
						bombinos.SetKnockback(direction);
					}
					else
					{
						Minouche minouche = other.GetComponent<Minouche>();
						Vector2 direction = new Vector2(other.transform.position.x - transform.position.x, other.transform.position.y - transform.position.y);
						direction.Normalize();
						// A Barilabomb has no knockback.
						if (minouche != null)
						{
							minouche.SetKnockback(direction);
						}
					}
				}
				else if (invincibilityTimeLeft <= 0  && !enemy.IsFall)
				{
					dashTime = startDashTime;
					animator.SetBool("dash", false);
					onDash = false;

					if (!enemy.IsDead)
					{

						UpdateLife(-0.5f, true);

						invincibilityTimeLeft = invicibilityTimeOnHit + 0.1f;

						spriteRenderer.color = Color.red;
						SoundManager.instance.RandomizeSfx(soundHit);
						GameManager.instance.QuickPause();
						if (Camera.main.GetComponent<CameraManager>())
						{
							Camera.main.GetComponent<CameraManager>().CameraShake(0.1f, 0.7f);
						}

					}

					// The push-back is one AttemptMove step of half a unit direction scaled by
					// frame time, away from the enemy.
					Vector2 direction = new Vector2(transform.position.x - other.transform.position.x, transform.position.y - other.transform.position.y);
					direction.Normalize();
					direction /= 2;

					AttemptMove(direction.x, direction.y);

				}
			}
		}
	}

	/// <summary>
	/// Same damage feedback and push-back as enemy contact, away from fromPos; Minouche's explosion
	/// calls it.
	/// </summary>
	public void Hit(float damage, Vector3 fromPos)
	{
			UpdateLife(-damage, true);

		invincibilityTimeLeft = invicibilityTimeOnHit + 0.1f;

		spriteRenderer.color = Color.red;
		SoundManager.instance.RandomizeSfx(soundHit);
		GameManager.instance.QuickPause();
		if (Camera.main.GetComponent<CameraManager>())
		{
			Camera.main.GetComponent<CameraManager>().CameraShake(0.1f, 0.7f);
		}


		Vector2 direction = new Vector2(transform.position.x - fromPos.x, transform.position.y - fromPos.y);
		direction.Normalize();
		direction /= 2;

		AttemptMove(direction.x, direction.y);

	}

	public void UpdateLife(float inc, bool byEnemy){

		life += inc;


		if (life > maxLife)
		{
			life = maxLife;
		}
		// An enemy-caused death plays Explode and freezes input; a death by falling skips that.
		// Both start the game-over delay.
		if (life <= 0)
		{
			if (byEnemy){
				animator.SetTrigger("Explode");
				explode = true;
				
			}

			StartCoroutine(GoToGameOver());
		}

		Hud hud = GameObject.Find("Hud").GetComponent<Hud>();
		hud.UpdateHeart(life);
    }

	protected override void DieByFall()
	{
		UpdateLife(-1, false);

		// A surviving player respawns at the start position with actions cleared and brief
		// invincibility.
		if (life > 0)
		{
			fall = false;
			startFalling = false;
			invincibilityTimeLeft = invicibilityTimeOnHit;
			onAttack = false;
			onDash = false;
			speed = initSpeed;

			transform.position = startPosition;
		}
		else
		{
			// The fall stops here, so DieByFall and the game over run once.
			startFalling = false;
		}

		UpdateSortingLayer();

		// Undoes the Ground sorting layer set by StartFalling.
		GetComponent<SpriteRenderer>().sortingLayerName = "Units";
		GetComponent<SpriteRenderer>().sortingOrder = 0;

		// Rebind returns the animator to its default state, so the fall animation does not carry
		// over.
		animator.Rebind();

	}

	//SPAWN TRAIL PARTS

	void SpawnTrailPart()
    {
		GameObject newTrail = new GameObject();

		SpriteRenderer newSR = newTrail.AddComponent<SpriteRenderer>();
		newSR.sprite = spriteRenderer.sprite;




		newSR.sortingLayerName = "Ghost";



		Color col = newSR.color;
		// The ghost fades from its starting alpha and is tinted bluish by the fixed red and green.
		col.a -= 0.1f;

		col.r = 0.6f;
		col.g = 0.7f;

		newSR.color = col;

		newTrail.transform.position = transform.position;
		newTrail.transform.localScale = transform.localScale;

		trailParts.Add(newTrail);
    }

	void UpdateTrailPart()
    {
		tmpTrailParts.Clear();
		foreach (GameObject trail in trailParts)
		{
			SpriteRenderer trailSR = trail.GetComponent<SpriteRenderer>();
			Color col = trailSR.color;
			// Each frame takes 0.1 off alpha; a ghost that starts near 0.9 is destroyed after
			// about nine frames.
			col.a -= 0.1f;

			if (col.a > 0){
							trailSR.color = col;
			tmpTrailParts.Add(trail);
			}else{
				Destroy(trail);
			}
		}

		// Only the ghosts still visible are kept for the next frame.
		trailParts.Clear();
		foreach (GameObject trail in tmpTrailParts)
		{
			trailParts.Add(trail);

		}
    }

	public float GetLife(){
		return life;
	}

	public float GetMaxLife()
	{
		return maxLife;
	}

	public bool CanTakeBonus(){
		return ( !fall && !explode);
	}

	private System.Collections.IEnumerator GoToGameOver(){
		
		yield return new WaitForSeconds(2);
		int score = 0;
		score += GameManager.instance.GetComponent<BoardManager>().cptEnemy;
		score += (GameObject.Find("Hud").GetComponent<Hud>().golds);
		PlayerPrefs.SetInt("score", score);
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameOver");
		yield return null;
	}
}
