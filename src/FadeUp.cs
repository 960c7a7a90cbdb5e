/*
 * Makes a floating UI label drift upward and fade out. Every 0.1 s a self-restarting coroutine
 * raises the object 1.5 units and lowers the alpha of its Image and of its child "Text" by 0.05.
 * From full alpha, 20 ticks (about 2 s) bring both to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeUp : MonoBehaviour
{
    Image img;
    Text txt;
    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
        txt = transform.Find("Text").GetComponent<Text>();
        StartCoroutine(Fade());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Fade()
    {
        yield return new WaitForSeconds(0.1f);
        transform.position = new Vector2(transform.position.x, transform.position.y + 1.5f);
        img.color = new Color(img.color.r, img.color.g, img.color.b, img.color.a - 0.05f);
        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, txt.color.a - 0.05f);
        GetComponent<Image>().color = img.color;
        transform.Find("Text").GetComponent<Text>().color = txt.color;
        StartCoroutine(Fade());
    }
}
