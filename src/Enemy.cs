using UnityEngine;

/// <summary>
/// Base of the walking bombs: a MovingObject that can be killed and can fall.
/// </summary>
public abstract class Enemy : MovingObject {
    protected Animator animator;
    protected bool die = false;

    public bool IsDead {
        get { return die; }
    }

    public bool IsFall {
        get { return fall; }
    }
}
