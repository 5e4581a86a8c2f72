/*
 * Each time it is enabled, this waits a set delay and then fades the renderer's material from a
 * fixed start colour to clear over a further set time. Disabling it resets the colour so the next
 * enable starts from the same point.
 */
using UnityEngine;
using System.Collections;

public class FadeObjectAfterTime : MonoBehaviour
{
    public float fadeAfterThisTimeInSeconds;
    public float fadingTimeAdditionalInSeconds;
    private Color initialColor;
    private Material mat;
    private Color startingColor = new Color(1f, 0.89f, 0.435f, 1f);

    void OnEnable()
    {
        if (mat == null)
        {
            mat = GetComponent<Renderer>().material;
        }
        StartCoroutine(Fade());
    }

    public void OnDisable()
    {
        if (mat != null)
            mat.color = startingColor;
    }

    IEnumerator Fade()
    {
        yield return new WaitForSeconds(fadeAfterThisTimeInSeconds);
        float percent = 0f;
        // A fade time of zero makes fadeSpeed infinite, so the first frame jumps straight to
        // clear.
        float fadeSpeed = 1f / fadingTimeAdditionalInSeconds;
        initialColor = startingColor;

        while(percent < 1f)
        {
            percent += Time.deltaTime * fadeSpeed;
            mat.color = Color.Lerp(initialColor, Color.clear, percent);
            yield return null;
        }
    }
}
