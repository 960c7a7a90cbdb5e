/*
 * Moves a character toward a 2D target at a speed scaled by the ground under its feet, and checks
 * clicked destinations before accepting them. Three coroutines restart themselves on fixed delays:
 * animation state every 0.2 s, ground and speed every 1 s, and sounds every 0.5 s. GoTo turns a
 * position for the feet into a target for the whole transform, and Update moves toward that target
 * each frame. AttemptMove checks the clicked point with raycasts and shortens the move until the
 * path is clear. Awake must cache the components and feet before Start calls GoTo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;

public class EarthMovement : MonoBehaviour
{
    /// <summary>
    /// Set in Start from the inspector baseSpeed; ResetToOriginalSpeed restores baseSpeed to it,
    /// which undoes any SpeedBonus additions.
    /// </summary>
    private float originalBaseSpeed;
    /// <summary>
    /// Units per second used by MoveTowardsTarget; Start and UpdateGround recompute it as baseSpeed
    /// times the ground multiplier, e.g. 4 × 0.5 = 2.
    /// </summary>
    private float actualSpeed = 5f;
    public float baseSpeed;
    public float runningSpeed = 6.5f;
    public bool walking;

    public bool runMode;
    private Ground currentGround;
    private bool useFirstStepSound = false;

    public delegate void AttemptMoveAction();

    public event AttemptMoveAction OnAttemptMove;

    public int defaultRotationCount = 10;
    /// <summary>
    /// Decremented by ConstantNonLocalActions each time it applies a facing rotation; at zero no
    /// further rotation is written.
    /// </summary>
    public int rotationCount;

    public bool canMove = true;

    /// <summary>
    /// Target for the transform, already shifted by the feet offset in GoTo, so it is not the point
    /// where the feet stop.
    /// </summary>
    public Vector2 target;
    public Vector2 syncTarget;

    public PositionSorting positionSorting;
    public LivingAnimation livingAnimator;
    private SpriteRenderer spriteRenderer;

    private Player player;
    private NPC npc;

    public Transform feet;

    public AudioClip travelSound;

    private Transform playerTransform;

    private void Awake()
    {
        positionSorting = GetComponent<PositionSorting>();
        livingAnimator = GetComponent<LivingAnimation>();

        spriteRenderer = GetComponent<SpriteRenderer>();
        player = GetComponent<Player>();
        npc = GetComponent<NPC>();

        // If no child has this name, the feet are the object itself, so the offset in GoTo becomes
        // zero.
        feet = this.transform.Find("Action taking base");
        if (feet == null) feet = this.gameObject.transform;
    }

    private void Start()
    {
        walking = false;
        // Targeting the current feet position makes the initial target equal the transform's own
        // position, so the character starts standing still.
        GoTo(feet.transform.position);
        StartCoroutine(WalkSounds());
        StartCoroutine(UpdateGround());
        StartCoroutine(TravelAnimationTimer());

        
        actualSpeed = baseSpeed;

        // Update reads this transform every frame, so a player object must exist when Start runs.
        playerTransform = Singleplayer.GetPlayer().transform;
        originalBaseSpeed = baseSpeed;
    }

    /// <summary>
    /// Each run starts a fresh copy of itself instead of looping, giving one animation check every
    /// 0.2 s for as long as the object lives.
    /// </summary>
    IEnumerator TravelAnimationTimer()
    {
        yield return new WaitForSeconds(0.2f);

        if (spriteRenderer.isVisible)
        {
            HandleTravelAnimations();
        }

        StartCoroutine(TravelAnimationTimer());
    }

    IEnumerator UpdateGround()
    {
        yield return new WaitForSeconds(1f);
        // The ground is sampled only while visible; when no ground is found, the previous
        // currentGround and speed stay in force.
        if (spriteRenderer.isVisible)
        {
            if (GroundMaterial() != null)
            {
                currentGround = GroundMaterial();
                actualSpeed = baseSpeed * currentGround.speedMultiplier;
            }
        }

        StartCoroutine(UpdateGround());
    }

    IEnumerator WalkSounds()
    {
        yield return new WaitForSeconds(0.5f);
        // Running sound
        if (travelSound != null) SoundManager.Play3DSound(travelSound, gameObject,3);

        if (player != null)
        {
            if (walking && currentGround != null)
            {
                // Alternate between the two step sounds
                if (useFirstStepSound == true)
                {
                    SoundManager.PlayHighPitchSound(currentGround.stepSound_1);
                    useFirstStepSound = false;
                }
                else
                {
                    SoundManager.PlayHighPitchSound(currentGround.stepSound_2);
                    useFirstStepSound = true;
                }
            }
        }

        StartCoroutine(WalkSounds());
    }

    private void Update()
    {
        // Only NPCs that have no Player component can set this flag.
        bool playerInSpawnArea = false;
        if (npc != null)
        {
            if (player == null)
            {
                if (!npc.OutOfSpawnArea(playerTransform.position))
                {
                    playerInSpawnArea = true;
                }
            }
        }

        // Movement runs if any one of the three checks passes: the sprite is visible, the player
        // is inside this NPC's spawn area, or the player is closer than 25 units.
        if (spriteRenderer.isVisible || (playerInSpawnArea) || Vector2.Distance(transform.position, playerTransform.position) < 25f) // TRIPLE OPTIMIZATION
        {
            MoveTowardsTarget();
        }
    }

    public void Stop()
    {
        // The character is re-targeted to where its feet stand only if the target is over 0.3
        // units away; shorter remaining moves are left to finish.
        if (Vector2.Distance(target, feet.transform.position) > 0.3f) GoTo(feet.transform.position);
    }

    public void MoveTowardsTarget()
    {
        if (canMove)
        {
            Vector2 targetPosition = target;

            // MoveTowards never steps past the target, so the character stops on it exactly.
            this.transform.position = Vector2.MoveTowards(this.transform.position, targetPosition, actualSpeed * Time.deltaTime);
            positionSorting.UpdateSortingOrder();
        }
    }

    public void ResetToOriginalSpeed()
    {
        baseSpeed = originalBaseSpeed;
    }

    void OnTargetChange(Vector2 newPos)
    {
        syncTarget = newPos;
        this.livingAnimator.ChangeRotation();
    }

    public void GoTo(Vector2 target)
    {
        // For example, with the transform at (0,0) and the feet at (0,-0.5), the offset is
        // (0,0.5); GoTo((3,2)) sets the target to (3,2.5), so the feet end at (3,2).
        Vector2 offset = this.transform.position - this.feet.transform.position;
        this.target = new Vector2(target.x + offset.x, target.y + offset.y);
        syncTarget = this.target;
        this.livingAnimator.ChangeRotation();
    }

    public bool IsClearPath(Vector2 possibleTarget)
    {
        Vector2 footToPossibleTarget = possibleTarget - (Vector2)feet.transform.position;
        // The ray starts 0.1 units from the feet toward the target, so anything within that first
        // stretch is not tested.
        Vector2 startPosition = (Vector2)feet.transform.position + (footToPossibleTarget.normalized * 0.1f);

        Vector2 rayStart = startPosition;
        Vector2 rayDirection = possibleTarget - startPosition;

        // The ray length equals the distance from start to target, so only colliders between them
        // count; any hit tagged NO-PLAYER makes the path blocked.
        RaycastHit2D[] hits = Physics2D.RaycastAll(rayStart, rayDirection, Vector2.Distance(rayStart, possibleTarget));
        Debug.DrawRay(rayStart, rayDirection);

        foreach (RaycastHit2D hit in hits)
        {
            if (hit.transform.tag == "NO-PLAYER")
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Whichever relevant tag comes first in the hits array decides the result; no hits, or hits
    /// with other tags only, give false.
    /// </summary>
    public bool IsWalkable(RaycastHit2D[] hits)
    {
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.transform.tag == "NO-PLAYER")
            {
                return false;
            }

            if (hit.transform.tag == "Walkable" || hit.transform.tag == "Interactable")
            {
                return true;
            }
        }

        return false;
    }

    public bool AttemptMove(Vector2 position)
    {
        if (OnAttemptMove != null) OnAttemptMove();

        // The world point goes to screen space and back into a camera ray, so the hits are the
        // colliders under that point as seen by the main camera.
        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(position));
        RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction);

        // Not walkable, return
        if (!IsWalkable(hits))
        {
            return false;
        }

        bool backTrack = false;

        if (!IsClearPath(position))
        {
            backTrack = true;
        }

        Vector2 footToPossibleTarget = position - (Vector2)feet.transform.position;
        Vector2 startPosition = (Vector2)feet.transform.position + (footToPossibleTarget.normalized * 0.1f);

        Vector2 possibleTarget = position;

        // Each failed try moves the candidate halfway back toward startPosition. For example, with
        // the feet at (0,0) and the target at (4,0), start is (0.1,0) and the tries are (4,0),
        // (2.05,0), (1.075,0) and so on; after 10 blocked tries the method returns false without
        // moving.
        for (int i = 0; i < 10; i++)
        {
            if (IsClearPath(possibleTarget))
            {
                GoTo(possibleTarget);
                return true;
            }
            else
            {
                Vector2 posDirect = possibleTarget - startPosition;
                possibleTarget = possibleTarget - posDirect / 2;
            }
        }

        return false;
    }

    public void HandleTravelAnimations()
    {
        // Within 0.1 units the run animation is cleared on every tick; it is set only when the
        // state changes from standing to moving.
        if (Vector2.Distance(this.transform.position, target) < 0.1)
        {
            this.livingAnimator.animator.SetBool("Running", false);
            walking = false;
        }
        else
        {
            if (!walking)
            {
                this.livingAnimator.animator.SetBool("Running", true);
                walking = true;
            }
        }
    }

    public void ConstantNonLocalActions()
    {
        MoveTowardsTarget();

        // Both checks read the same facingRight value, so at most one rotation is written per
        // call; a 180° turn about Y mirrors the animator to face left.
        if (livingAnimator.facingRight && rotationCount > 0)
        {
            livingAnimator.animator.transform.rotation = Quaternion.Euler(0, 0, 0);
            rotationCount--;
        }

        if (!livingAnimator.facingRight && rotationCount > 0)
        {
            livingAnimator.animator.transform.rotation = Quaternion.Euler(0, 180, 0);
            rotationCount--;
        }
    }

    /// <summary>
    /// Only baseSpeed changes here; actualSpeed picks up the bonus at the next UpdateGround tick
    /// that finds ground while the sprite is visible.
    /// </summary>
    public void SpeedBonus(float bonus)
    {
        this.baseSpeed += bonus;
    }

    /// <summary>
    /// Of the Walkable colliders under the feet, picks the one whose SpriteRenderer has the highest
    /// sortingOrder; on a tie the first one is kept, and orders of -1000 or lower are never chosen.
    /// Returns null when no Walkable collider is hit.
    /// </summary>
    public Ground GroundMaterial()
    {
        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(this.feet.transform.position));
        RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction);

        List<GameObject> groundList = new List<GameObject>();;

        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider.tag == "Walkable")
            {
                groundList.Add(hit.collider.gameObject);
            }
        }

        if (groundList.Count == 0)
        {
            return null;
        }

        GameObject result = null;
        int orderHighest = -1000;
        foreach (GameObject ground in groundList)
        {
            SpriteRenderer otherSpriteRenderer = ground.GetComponent<SpriteRenderer>();

            if (otherSpriteRenderer.sortingOrder > orderHighest)
            {
                orderHighest = otherSpriteRenderer.sortingOrder;
                result = ground;
            }
        }

        if (result != null) return result.GetComponent<Ground>();

        return null;
    }
}
