/*
 * Spell projectile that flies toward its target and applies one hit when it gets close enough.
 * Update moves it at 7 units per second. Within 2 units, the hit runs once, guarded by the
 * exploded flag. The hit applies the poison, curse, area or ice effects, damage, experience and
 * aggression, then starts the grow-and-fade coroutine that destroys the object. A 5-second timer
 * started in Start destroys the orb even if it never reaches anything.
 */
using UnityEngine;
using System.Collections;

public class Orb : MonoBehaviour{
	public float explodeSize = 0.5f;
	public AudioClip castSound;
	public AudioClip explodeSound;
	public AudioClip failSound;
	public GameObject caster;
	public Transform target;
	public float accuarcy;
	public int maxDamage;
	public bool poison;
	public bool AOE;
	public bool ice;
	public bool curse;
	private bool exploded;
	private SpriteRenderer sprite;

	void Update(){
		if (target != null && !exploded) {
			transform.position = Vector2.MoveTowards(transform.position,target.position,7*Time.deltaTime);
			if(Vector2.Distance(transform.position,target.position) < 2){
				exploded = true;
				Explode(target.gameObject);
			}
		}
	}

	void Start(){
		SoundManager.PlaySound(castSound);
		StartCoroutine(Rotate());
		// The sprite is taken from a child named "Sprite"; if it is absent, the fade coroutine
		// destroys the orb on its first step.
		sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
		StartCoroutine (DestroyMeTimer ());
	}

	IEnumerator DestroyMeTimer(){
		yield return new WaitForSeconds (5f);
		Destroy (gameObject);
	}

	void Explode(GameObject hitTarget){
		// A target already at zero health gets only the visual explosion, with no damage or
		// effects.
		if (hitTarget.GetComponent<Health> ().currentHealth == 0) {
			StartCoroutine(Explode());
		}
		else{
			// A poison orb hitting a Cow only marks it toxic and returns, so no damage, experience
			// or aggression follows.
			if (poison && hitTarget.GetComponent<Cow>() != null) {
				hitTarget.GetComponent<Living>().ReColorTarget(-0.3f,0.3f,-.3f);
				hitTarget.GetComponent<Cow>().toxic = true;
				StartCoroutine(Explode());
				return;
			}
			if(curse && hitTarget.GetComponent<Spawnable>() != null){
				hitTarget.GetComponent<Living>().ReColorTarget(0.2f,-0.5f,0.3f);
				hitTarget.GetComponent<Living>().cursed = true;
			}
			// The damage roll is a float between accuarcy and maxDamage, for example 5.4 for 2 and
			// 8; a caster bonus of 3 gives a total of 8 before defence.
			float damage = Random.Range(accuarcy,maxDamage);
			float bonus = 0;
			Stats stats = caster.GetComponent<Stats>();
			if(stats != null){
			bonus = Random.Range(0,stats.Magic.GetLevel()/2);
			bonus += caster.GetComponent<PlayerEquipment>().GetTotalBonusOfType(Equipment.BonusType.Magic);}
			if(caster.GetComponent<Enemy>() != null){
				bonus += caster.GetComponent<CombatEntity>().slashPower;
			}
			int total = Mathf.RoundToInt(damage + bonus);
			total = caster.GetComponent<CombatEntity>().GetDefendedDamage(total,total,hitTarget.GetComponent<CombatEntity>());
			
			Debug.Log("caster:"+caster);
			Debug.Log("casterstats:"+stats);
			if(stats != null){
				// Experience is total times target combat level times 0.4 times 1.1, for example 8
				// at level 10 gives 35.
				stats.Magic.IncreaseExperience((int)(total * (hitTarget.GetComponent<CombatEntity>().combatLevel * 0.4f) * 1.1f));}

			

			caster.GetComponent<CombatEntity>().TriggerAggression(this.target);
			StartCoroutine(Explode());

			// A result of zero or less plays the fail sound and skips every effect.
			if(total > 0){
				SoundManager.PlaySound(explodeSound);
				hitTarget.GetComponent<Health>().TakeDamage(total);
				if(poison){
					hitTarget.GetComponent<Living>().ReColorTarget(-0.5f,0.5f,-.5f);
					hitTarget.GetComponent<Health>().Poison(1 + (int)bonus);
				}
				if(AOE){
					Collider2D[] hitColliders = Physics2D.OverlapCircleAll(hitTarget.transform.position, 5);
					Debug.Log("enemies nearby: " + hitColliders.Length);
					foreach(Collider2D hit in hitColliders){
						if(hit.GetComponent<Enemy>() != null && hit.gameObject != hitTarget){
							// Every other Enemy within 5 units of the target takes two less than
							// the main damage.
							hit.GetComponent<Health>().TakeDamage(total - 2);
							caster.GetComponent<CombatEntity>().TriggerAggression(hit.gameObject.transform);
							if(stats != null){
								stats.Magic.IncreaseExperience((int)(total * (hitTarget.GetComponent<CombatEntity>().combatLevel * 0.6f)));
							}
						}
					}
				}
				if(ice){
					hitTarget.GetComponent<Living>().ReColorTarget(-0.5f,-0.5f,0.5f);
					hitTarget.GetComponent<EarthMovement>().baseSpeed = 0.2f;
					hitTarget.GetComponent<Living>().UnFreezeStartTimer();
				}
			}else{
				SoundManager.PlaySound(failSound);
			}
		}
	}

	IEnumerator Rotate(){
		yield return new WaitForSeconds(0.05f);
		transform.Rotate(new Vector2(0,10));
		StartCoroutine(Rotate());
	}

	IEnumerator Explode(){
		yield return new WaitForSeconds(0.05f);
		// Each 0.05s step grows the scale by explodeSize and lowers alpha by 0.1, so from full
		// alpha the orb is destroyed after about eleven steps.
		transform.localScale = new Vector2(transform.localScale.x + explodeSize, transform.localScale.y + explodeSize);
		if (sprite != null) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 
			                                     sprite.color.a - 0.1f);
			if (sprite.color.a < 0) {
				Destroy (gameObject);
			} else {
				StartCoroutine(Explode());
			}
		} else {
			Destroy (gameObject);
		}
	}
}
