/*
 * Models a pickable bush that hands out its item and then regrows on a one-second countdown. Start
 * registers a Pick action on the Interactable. Pick swaps in the empty sprite, clears canBePicked,
 * rewards the actor and starts Regrow. Regrow decrements secondsLeftToHarvest each second until it
 * hits zero. UpdateBush restores this state from the counter alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bush : MonoBehaviour {
    public GameObject item;
    public Sprite contentSprite;
    public Sprite emptySprite;
    public bool canBePicked = true;
    /// <summary>
    /// Countdown length in seconds; with 20, Regrow ticks twenty times before the bush is full
    /// again.
    /// </summary>
    public int reharvestTime = 20;
    public int secondsLeftToHarvest;
    // Use this for initialization
    void Start() {
        GetComponent<Interactable>().actions.Add(new Action("Pick", Pick, 10));
    }

    void Pick(Actor actionTaker) {
        // An empty bush ignores picks, so picking cannot start another countdown while one runs.
        if (!canBePicked) {
            return;
        }
        if (actionTaker.GetComponent<LivingAnimation>() != null) {
            actionTaker.GetComponent<LivingAnimation>().CmdCraft();
        }
        GetComponent<SpriteRenderer>().sprite = emptySprite;
        canBePicked = false;

        if (actionTaker.GetComponent<Inventory>() != null) {
            actionTaker.GetComponent<Inventory>().AddItemByGameObject(item);
        }
        // Bunny actors are healed by 1 and must carry a Health component; inventory and bunny
        // rewards are independent checks.
        if (actionTaker.GetComponent<Bunny>() != null) {
            actionTaker.GetComponent<Health>().Heal(1);
        }

        secondsLeftToHarvest = reharvestTime;
        StartCoroutine(Regrow());
    }

    IEnumerator Regrow() {
        yield return new WaitForSeconds(1);
        secondsLeftToHarvest -= 1;
        // Only an exact hit on zero ends the chain, so the countdown assumes a positive starting
        // value.
        if (secondsLeftToHarvest == 0) {
            canBePicked = true;
            GetComponent<SpriteRenderer>().sprite = contentSprite;
        } else {
            // Each tick launches a fresh coroutine instead of looping inside this one.
            StartCoroutine(Regrow());
        }
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Pickability and sprite come from secondsLeftToHarvest alone: zero shows full, any other
    /// value shows empty and regrows.
    /// </summary>
    public void UpdateBush() {
        if (secondsLeftToHarvest != 0) {
            canBePicked = false;
            GetComponent<SpriteRenderer>().sprite = emptySprite;
            StartCoroutine(Regrow());
        } else {
            canBePicked = true;
            GetComponent<SpriteRenderer>().sprite = contentSprite;
        }
    }
}
