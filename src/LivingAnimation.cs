/*
 * Plays this object's animations by setting named Animator triggers, and turns the model to face a
 * target's x position. Awake takes the Animator and EarthMovement from the same GameObject, and
 * Start then sets facingRight to true, so RotateTowards assumes the model begins facing right.
 * Each Cmd method simply calls its private Rpc partner on the same object, which sets one trigger.
 */
using UnityEngine;

public class LivingAnimation : MonoBehaviour {
	public Animator animator;
	public EarthMovement movement;
	public bool facingRight;

	private void Start() {
        facingRight = true;
    }
    
	private void Awake () {
		animator = GetComponent<Animator>();
		movement = GetComponent<EarthMovement>();
	}

	public void Dig () {
		animator.SetTrigger("Dig");
	}

	public void Stun () {
		animator.SetTrigger("Stun");
	}

	public void PlayAnimation (string animation) {
    	animator.SetTrigger(animation);
	}

    public void ChangeRotation () {
    	// Resets the movement's rotation counter to its default before turning toward the
    	// movement's sync target.
    	movement.rotationCount = movement.defaultRotationCount;
    	RotateTowards(movement.syncTarget);
    }
    
    public void CmdTeleport () {
    	animator.SetTrigger("Teleport");
    }

    /// <summary>
    /// facingRight keeps a flip from repeating, and an equal x changes nothing; for example, at x 5
    /// facing right with target x 2, the first branch flips once, and the second test then fails.
    /// </summary>
    public void RotateTowards (Vector2 pos) {
        if (transform.position.x > pos.x && facingRight) {
            if (PerspectiveManager.newPerspective) {
                // Turns by 180 degrees from the current rotation instead of setting an absolute
                // angle, so facingRight must match the model.
                animator.transform.Rotate(0, 180, 0);
            } else {
                animator.transform.rotation = Quaternion.Euler (0, 180, 0);
            }
			facingRight = false;
        }
        if (transform.position.x < pos.x && !facingRight) {
            if (PerspectiveManager.newPerspective) {
                animator.transform.Rotate(0, 180, 0);
            } else {
                animator.transform.rotation = Quaternion.Euler (0, 0, 0);
            }
			facingRight = true;
        }
    }

    /*STAB*/
    public void CmdStab () {
    	RpcStab();
    }

    private void RpcStab () {
    	animator.SetTrigger("Stab");
    }

    /*DIE*/
    public void Cmd_Die () {
        Rpc_Die();
    }

    private void Rpc_Die () {
    	animator.SetTrigger("Death");
    }

    public void Cmd_Alive () {
        Rpc_Alive();
    }

    private void Rpc_Alive () {
    	animator.SetTrigger("Live");
    }

    /*PICKUP*/
    public void CmdPickup () {
    	RpcPickup();
    }

    private void RpcPickup () {
    	animator.SetTrigger("Pickup");
    }

    /*CRAFT*/
    public void CmdCraft () {
    	RpcCraft();
    }

    private void RpcCraft () {
    	animator.SetTrigger("Craft");
    }

    /*MINE*/
    public void CmdMine () {
    	RpcMine();
    }

    private void RpcMine () {
    	animator.SetTrigger("Mine");
    }
}
