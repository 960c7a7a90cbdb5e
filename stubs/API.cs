// Stand-in for the score and medal service client (no server can be had here): every call only logs.
using System.Collections;
using UnityEngine;

public class API : MonoBehaviour
{
    public IEnumerator Connect()
    {
        Debug.Log("API: connect");
        yield break;
    }

    public IEnumerator GetMedals()
    {
        Debug.Log("API: get medals");
        yield break;
    }

    public IEnumerator GetScoreboards()
    {
        Debug.Log("API: get scoreboards");
        yield break;
    }

    public IEnumerator PostScore(string name, int value)
    {
        Debug.Log("API: post score " + name + " = " + value);
        yield break;
    }

    public IEnumerator UnlockMedal(string name)
    {
        Debug.Log("API: unlock medal " + name);
        yield break;
    }
}
