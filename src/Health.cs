/*
 * Tracks a creature's hit points, draws a red and green bar above it, and shows floating text for
 * damage and heals. Start caches the Living component and the textures and splash prefab from
 * CombatManager, then starts two coroutines that restart themselves: Tick counts
 * healthBarTicksLeft down every half second and hides the bar at zero, and AutoRegen heals one
 * point every 25 seconds. TakeDamage and Heal both reset the counter to 10, but only TakeDamage
 * turns the bar on, so it stays about five seconds (10 × 0.5 s) after the last hit. When damage
 * takes a living creature to zero or below, health is clamped to 0 and Living.Die is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Health : MonoBehaviour
{

    public int maxHealth = 10;

    public int currentHealth;
    /// <summary>
    /// Half-second ticks left before the bar hides; 10 gives about five seconds.
    /// </summary>
    int healthBarTicksLeft = 10;
    /// <summary>
    /// Splash prefab; HitSplash fetches it again on each call.
    /// </summary>
    GameObject hitSplash;
    Texture green;

    Texture red;

    /// <summary>
    /// Bar size in pixels; drawing subtracts half the width (50 / 2 = 25) to centre the bar on the
    /// anchor point.
    /// </summary>
    int healthBarWidth = 50;
    int healthBarHeight = 7;

    GameObject healthBar;

    private bool displayHealthBar = false;

    /// <summary>
    /// Set in Start; TakeDamage reads alive and FadeToNormal reads normalMaterialColor, so both
    /// need Start to have run.
    /// </summary>
    Living living;

    /// <summary>
    /// One counter shared by every running FadeToNormal chain; each step adds one, and the step
    /// that reaches five snaps its renderer back and resets it.
    /// </summary>
    int fadeCount = 0;

    // Use this for initialization
    void Start()
    {
        living = GetComponent<Living>();

        currentHealth = maxHealth;
        // Needs a CombatManager in the scene to supply the textures and splash prefab.
        CombatManager combatManager = FindObjectOfType<CombatManager>();

        green = combatManager.greenHealth;
        red = combatManager.redHealth;

        hitSplash = combatManager.hitSplash;

        // Both coroutines start a new copy of themselves each time, so they run for the object's
        // lifetime.
        StartCoroutine(Tick());
        StartCoroutine(AutoRegen());
    }

    void OnGUI()
    {
        if (displayHealthBar)
        {
            // Anchors the bar two world units above the object's position, converted to screen
            // pixels.
            Vector2 pos = Camera.main.WorldToScreenPoint(new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 2));

            // Skips drawing when the point is below the screen or past its right edge.
            if (pos.y < 0 || pos.x > Screen.width)
                return;

            // Screen points count y up from the bottom while GUI rects count from the top, so y is
            // flipped; with a 600-pixel-high screen, screen y 100 becomes GUI y 500.
            pos.y = Screen.height - pos.y;

            // The float casts avoid integer division; 7 of 10 gives 0.7, so a 35-pixel green bar
            // covers 35 of the 50 red pixels.
            float percent = (float)currentHealth / (float)maxHealth;

            GUI.DrawTexture(new Rect(pos.x - healthBarWidth / 2, (pos.y), healthBarWidth, healthBarHeight), red);
            GUI.DrawTexture(new Rect(pos.x - healthBarWidth / 2, (pos.y), healthBarWidth * percent, healthBarHeight), green);

        }
    }

    public void SetMaxHealth(int amount)
    {
        maxHealth = amount;
        // Setting the maximum also refills health to it.
        currentHealth = maxHealth;
    }

    public void SetCurrentHealth(int amount)
    {
        currentHealth = amount;
    }

    public void Heal(int amount)
    {

        // Heal does nothing at full health or at exactly zero, so AutoRegen cannot raise a dead
        // creature.
        if(currentHealth == maxHealth)
        {
            return;
        }

        if(currentHealth == 0)
        {
            return;
        }

        healthBarTicksLeft = 10;

        // Adds first and clamps afterwards, so the splash shows the full amount: at 8 of 10,
        // Heal(5) shows "+5" and leaves health at 10.
        currentHealth += amount;

        HitSplash("+" + amount.ToString(), Color.blue);

        if (currentHealth > maxHealth)
        {
            currentHealth = maxHealth;
        }
    }

    public void Poison(int damage)
    {
        StartCoroutine(PoisonDamage(damage));
    }

    /// <summary>
    /// Waits a second, deals damage in green if health remains, then draws Random.Range(1, 10), an
    /// int from 1 to 9; 3 to 9 (seven of nine) start another round, and 1 or 2 end the poison with
    /// a recolor on Living.
    /// </summary>
    IEnumerator PoisonDamage(int damage)
    {
        yield return new WaitForSeconds(1);

        if (currentHealth > 0)
        {
            TakeDamage(damage, Color.green);
        }

        int random = UnityEngine.Random.Range(1, 10);

        if (random > 2)
        {
            StartCoroutine(PoisonDamage(damage));
        }
        else
        {
            GetComponent<Living>().ReColorTarget(0.5f, -0.5f, 0.5f);
        }
    }

    public void TakeDamage(int amount)
    {
        TakeDamage(amount, Color.red);
    }

    public void TakeDamage(int amount, Color color)
    {
        // Damage is ignored once health is below 1.
        if (currentHealth < 1)
        {
            return;
        }

        // A positive hit plays both sounds, flashes red and shows the number; any other amount
        // shows "Block".
        if (amount > 0)
        {
            SoundManager.PlaySound(GetComponent<CombatEntity>().hurtSound);
            // Needs an object named GAME_SCRIPTS carrying a SoundBank.
            SoundManager.PlaySound(GameObject.Find("GAME_SCRIPTS").GetComponent<SoundBank>().impactSound);
            FlashRed();
            HitSplash(amount.ToString(), color); 
        }
        else
        {
            HitSplash("Block", Color.white);
        }

        healthBarTicksLeft = 10;
        displayHealthBar = true;
        currentHealth -= amount;

        // The alive check keeps Die to one call; clamping to 0 makes later TakeDamage calls return
        // early and Heal skip.
        if (currentHealth <= 0 && living.alive)
        {
            currentHealth = 0;
            living.Die();
        }
    }


    public void ResetHealth()
    {
        currentHealth = maxHealth;
    }


    public bool HasFullHealth()
    {
        return currentHealth == maxHealth;
    }

    void HitSplash(String text, Color color)
    {
        // Without a Canvas in the scene there is nowhere to parent the splash, so none is shown.
        if (GameObject.Find("Canvas") == null)
        {
            return;
        }

        hitSplash = GameObject.Find("GAME_SCRIPTS").GetComponent<CombatManager>().hitSplash;

        GameObject splash = Instantiate(hitSplash);
        splash.transform.SetParent(GameObject.Find("Canvas").transform);
        Text damageIndicator = splash.transform.Find("DamageIndicator").GetComponent<Text>();
        damageIndicator.text = text;
        damageIndicator.color = color;
        damageIndicator.material.color = Color.white;
        // Places the splash at this object's screen position, after parenting it to the Canvas.
        splash.transform.position = Camera.main.WorldToScreenPoint(transform.position);
    }



    /// <summary>
    /// Turns every child sprite's material red and starts a separate fade for each renderer.
    /// </summary>
    void FlashRed()
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer renderer in renderers)
        {
            renderer.material.SetColor("_Color", Color.red);
            StartCoroutine(FadeToNormal(renderer));
        }
    }

    /// <summary>
    /// Each step, 0.05 s apart, moves the colour 20% of the way back to normal; five steps leave
    /// about 0.8^5 ≈ 33% of the difference before the final snap.
    /// </summary>
    IEnumerator FadeToNormal(SpriteRenderer renderer)
    {
        yield return new WaitForSeconds(0.05f);

        Color newColor = Color.Lerp(renderer.material.color, living.normalMaterialColor, 0.2f);
        renderer.material.SetColor("_Color", newColor);

        fadeCount++;

        if (fadeCount == 5)
        {
            renderer.material.SetColor("_Color", living.normalMaterialColor);

            fadeCount = 0;
        }
        else
        {
            StartCoroutine(FadeToNormal(renderer));
        }
    }

    void OnChangeHealth(int newHealth)
    {
        currentHealth = newHealth;

    }

    IEnumerator hideHealthBar()
    {
        yield return new WaitForSeconds(6);

        displayHealthBar = false;
    }


    /// <summary>
    /// Counts down the visibility window that TakeDamage and Heal reset to 10.
    /// </summary>
    IEnumerator Tick()
    {
        yield return new WaitForSeconds(0.5f);
        healthBarTicksLeft--;

        if (healthBarTicksLeft <= 0)
        {
            displayHealthBar = false;
        }

        StartCoroutine(Tick());
    }


    /// <summary>
    /// Adds one point every 25 seconds, through Heal's full and zero checks.
    /// </summary>
    IEnumerator AutoRegen()
    {
        yield return new WaitForSeconds(25);
        Heal(1);

        StartCoroutine(AutoRegen());
    }
}
