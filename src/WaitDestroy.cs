/*
 * Destroys its object after waittime; if a Text is assigned or found, it first fades that text,
 * and any assigned Image, to transparent.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class WaitDestroy : MonoBehaviour {

    public Text text;
    public Image image;
    public float waittime = 0.2f;

    void Start() {
        if (text == null) {
            text = GetComponent<Text>();
        } 
        StartCoroutine(waitDestroy());
    }

	IEnumerator waitDestroy() {
        if (text) {
            yield return new WaitForSeconds(waittime);
            // Alpha drops by Time.deltaTime at each fixed-update wait, so full opacity lasts until
            // those steps sum to one; the image takes the text's alpha, not its own.
            while (text.color.a > 0) {
                var newalpha = text.color.a - Time.deltaTime;
                text.color = new Color(text.color.r,text.color.g,text.color.b,newalpha);
                if (image) {
                    image.color = new Color(image.color.r, image.color.g, image.color.b, newalpha);
                }
                yield return new WaitForFixedUpdate();
            }
        } else {
            yield return new WaitForSeconds(waittime);
        }
        Destroy(gameObject);
    }
}
