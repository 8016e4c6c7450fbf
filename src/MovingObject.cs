/// <summary>
/// Classe d'objet se déplaçant prenant en compte la chute d'un endroit dans le vide
/// </summary>
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for units that move over Ground-tagged tiles and drop into the void when none holds them;
/// each subclass supplies DieByFall for the end of the drop.
/// </summary>
public abstract class MovingObject : MonoBehaviour {

	public float moveTime = 0.1f;
	public LayerMask blockingLayer;

	public bool fall = false;
	public bool facingRight = true;

	protected BoxCollider2D boxCollider;
	protected Rigidbody2D rb2D;

	private float maxFallSpeed = 0.5f;
	private float increaseFallSpeed = 0.01f;
	private float fallSpeed;
	protected bool startFalling;

	protected SpriteRenderer spriteRenderer;
	protected Material baseMaterial;

	protected abstract void DieByFall();

	protected virtual void Start()
	{
		boxCollider = GetComponent<BoxCollider2D>();
		rb2D = GetComponent<Rigidbody2D>();

		spriteRenderer = GetComponent<SpriteRenderer>();
		baseMaterial = spriteRenderer.material;
	}

	/// <summary>
	/// The own collider is switched off during the linecast so the ray can't hit it; the object
	/// moves only when nothing on blockingLayer lies on the path.
	/// </summary>
	protected bool Move(float xDir, float yDir, out RaycastHit2D hit)
	{
		Vector2 start = transform.position;
		Vector2 end = start + new Vector2(xDir, yDir) * Time.deltaTime * GameManager.instance.universalSpeed;

		boxCollider.enabled = false;
		hit = Physics2D.Linecast(start, end, blockingLayer);
		boxCollider.enabled = true;

		if (hit.transform == null)
		{
			transform.position = end;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Met a jour la sorting layer de la sprite
	/// </summary>
	protected void UpdateSortingLayer()
	{
		// Lower objects draw on top: y 2 gives order 80, and y 5 gives 50.
		spriteRenderer.sortingOrder = (int)(100 - transform.position.y*10);
	}

	/// <summary>
	/// Met a jour la chute de l'objet
	/// </summary>
	protected void UpdateFall()
	{
		// Speed grows 0.01 per frame up to 0.5, counted in frames, not time; below y -3 DieByFall
		// runs every frame until a subclass clears the fall.
		if (startFalling)
		{
			if (fallSpeed < maxFallSpeed)
			{
				fallSpeed += increaseFallSpeed;
			}
			transform.position = transform.position + new Vector3(0, -fallSpeed, 0);

			if (transform.position.y < -3)
			{
				DieByFall();
			}
		}
	}

	protected IEnumerator StartFalling()
	{
		// The object hangs for 0.6 s before dropping, then after another 0.1 s is drawn on the
		// Ground layer behind the tiles.
		yield return new WaitForSeconds(0.6f);
		startFalling = true;


		yield return new WaitForSeconds(0.1f);

		GetComponent<SpriteRenderer>().sortingLayerName = "Ground";
		GetComponent<SpriteRenderer>().sortingOrder = -50;
	}

	/// <summary>
	/// Detecte si l'objet doit tomber
	/// </summary>
	protected bool DetectFall(BoxCollider2D collider)
	{
		GameObject[] grounds = GameObject.FindGameObjectsWithTag("Ground");
		foreach (GameObject ground in grounds)
		{

			// Touching any single tile is enough to keep the object standing and clear fall.
			if (ground.GetComponent<Collider2D>().bounds.Intersects(collider.bounds))
			{
				fall = false;
				return false;
			}
		}

		// Each call restarts the fall: speed goes back to zero and a new StartFalling coroutine
		// begins.
		Fall();

		return true;
	}

	/// <summary>
	/// Met l'objet dans un etat de chute
	/// </summary>
	private void Fall()
	{
		fall = true;
		startFalling = false;
		fallSpeed = 0;
		StartCoroutine(StartFalling());
	}

	/// <summary>
	/// Detecte si l'objet doit tomber
	/// </summary>
	protected bool DetectFall(Vector2 p)
	{
		GameObject[] grounds = GameObject.FindGameObjectsWithTag("Ground");
		foreach (GameObject ground in grounds)
		{

			if (ground.GetComponent<Collider2D>().bounds.Contains(p))
			{
				fall = false;
				return false;
			}
		}
		Fall();
		return true;
	}

	/// <summary>
	/// Same point test as DetectFall, but it changes no state, so it serves as a look-ahead.
	/// </summary>
	protected bool CanFall(Vector2 p)
	{
		GameObject[] grounds = GameObject.FindGameObjectsWithTag("Ground");
		foreach (GameObject ground in grounds)
		{

			if (ground.GetComponent<Collider2D>().bounds.Contains(p))
			{
				return false;
			}
		}
		return true;
	}

	protected GameObject[] GetGrounds(BoxCollider2D collider)
	{
		// The result holds at most four tiles; the search returns as soon as it has the fourth.
		GameObject[] tmp = new GameObject[4];

		GameObject[] grounds = GameObject.FindGameObjectsWithTag("Ground");
		int i = 0;
		foreach (GameObject ground in grounds)
		{

			if (ground.GetComponent<Collider2D>().bounds.Intersects(collider.bounds))
			{
				tmp[i] = ground;
				i++;
				if (i > 3)
				{
					return tmp;
				}
			}
		}

		if (tmp[0] == null)
		{
			return null;
		}

		return tmp;
	}

	public void Flip()
	{
		facingRight = !facingRight;
		// Multiply the player's x local scale by -1.
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
}
