/*
 * Gives the player a head start: unless enabledT is off, it waits one second, then adds 10000
 * experience each to Attack, Woodcutting and Mining through the Stats component on this
 * GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartItems : MonoBehaviour {

    public bool enabledT = true;

    private void Start()
    {
        if(!enabledT)
        {
            return;
        }
        StartCoroutine(GrantStartExperience());
    }

    // Update is called once per frame
    void Update () {
		
	}

    IEnumerator GrantStartExperience()
    {
        yield return new WaitForSeconds(1);

        Stats stats = GetComponent<Stats>();

        stats.Attack.IncreaseExperience(10000);
        stats.Woodcutting.IncreaseExperience(10000);
        stats.Mining.IncreaseExperience(10000);


    }
}
