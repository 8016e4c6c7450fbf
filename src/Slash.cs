/*
 * The player's attack hitbox. Activate places it 0.9 units in front of the player, mirrors it to
 * the facing side and triggers its animation. Update waits for the animator to enter and then
 * leave a state tagged Slash, then clears active and disables the component, which ends the attack
 * for Player.
 */
using UnityEngine;
using System.Collections;

public class Slash : MonoBehaviour
{
	private bool active;
	private Animator anim;

	bool isAttacking = false;
	bool facingRight = true;

	public float attackDuration = 0.6f;

	// Use this for initialization
	void Start()
	{
		anim = GetComponent<Animator>();
	}

	public void Activate(bool right, Vector2 pos)
	{
		active = true;

		this.enabled = true;
		// The scale persists between attacks, so it is mirrored only when the facing has changed.
		if (facingRight != right)
		{
			Vector3 theScale = transform.localScale;
			theScale.x *= -1;
			transform.localScale = theScale;
		}
		facingRight = right;

		if (facingRight)
		{
			pos.x += 0.9f;
		}
		else
		{
			pos.x -= 0.9f;
		}
		transform.position = pos;

		anim.SetTrigger("Attack");
	}

	void Update()
	{
		if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Slash"))
		{
			isAttacking = true;
		}

		if (isAttacking)
		{
			// Leaving the tagged state only counts once no transition is running.
			if (!anim.GetCurrentAnimatorStateInfo(0).IsTag("Slash") && !anim.IsInTransition(0))
			{
				active = false;
				this.enabled = false;
				isAttacking = false;
			}
		}
	}

	IEnumerator Desactive()
	{
		yield return new WaitForSeconds(attackDuration);
		 active = false;
		 this.enabled = false;
	}

	public void Flip(Vector2 pos)
	{

		// Multiply the player's x local scale by -1.
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;

	}

	public bool isActive()
	{
		return (active && this.enabled);
	}
}
