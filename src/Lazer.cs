/*
 * Draws an animated laser with a LineRenderer from this transform to the point the
 * PerFrameRaycaster reports. It scrolls and scales the beam texture, pulses the beam's width, and
 * places a pointer object just above the hit surface. A coroutine slowly drifts the scroll speed
 * and minimum width at random. hideLazer and showLazer switch the line renderer, pointer,
 * raycaster, coroutine and this component off or on together.
 */
using UnityEngine;
using System.Collections;

public class Lazer : MonoBehaviour {

    public GameObject pointer;
    public PerFrameRaycaster raycaster;
    
    public float scrollSpeed = 0.5f;
    public float pulseSpeed = 1.5f;
    public float noiseSize = 1.0f;
    public float maxWidth = 0.5f;
    public float minWidth = 0.2f;
    
    /// <summary>
    /// Scales the texture scroll speed; the coroutine keeps it drifting toward values between 0.5
    /// and 1.5.
    /// </summary>
    private float aniDir = 1.0f;
    private LineRenderer lRenderer;
    private float aniTime;
    private bool calculate = true;

    private Renderer beamRenderer;

    public void hideLazer() {
        GetComponent<LineRenderer>().enabled = false;
        pointer.SetActive(false);
        raycaster.enabled = false;
        // StopCoroutine with a string only stops coroutines started by name, which is why Start
        // and showLazer start it by name.
        StopCoroutine("ChooseNewAnimationTargetCoroutine");
        enabled = false;
    }

    public void showLazer() {
        enabled = true;
        GetComponent<LineRenderer>().enabled = true;
        pointer.SetActive(true);
        raycaster.enabled = true;
        // Stopping first means calling showLazer twice still leaves only one coroutine running.
        StopCoroutine("ChooseNewAnimationTargetCoroutine");
        StartCoroutine("ChooseNewAnimationTargetCoroutine");
    }

    void Start() {
        lRenderer = GetComponent <LineRenderer>();
        aniTime = 0;
        beamRenderer = GetComponent<Renderer>();

        StartCoroutine("ChooseNewAnimationTargetCoroutine");
    }

    IEnumerator ChooseNewAnimationTargetCoroutine() {
        while(true) {
            // Smoothing: 90% of the old value plus 10% of a new random one, so 1.0 with a roll of
            // 1.5 becomes 1.05.
            aniDir = aniDir * 0.9f + Random.Range(0.5f, 1.5f) * 0.1f;

            // because of this line, for the first frame there is no jump of the laserwidth
            yield return null;

            minWidth = minWidth * 0.8f + Random.Range(0.1f, 1.0f) * 0.2f;
            // 1 + value × 2 − 1 reduces to a wait of 0 to 2 seconds.
            yield return new WaitForSeconds(1.0f + Random.value * 2.0f - 1.0f);
        }
    }

    void Update() {
        if(!calculate) {
            return;							// stop calculate to freez the scale/scroll of the texture
        }

        beamRenderer.material.mainTextureOffset = new Vector2(beamRenderer.material.mainTextureOffset.x + Time.deltaTime * aniDir * scrollSpeed, beamRenderer.material.mainTextureOffset.y);
        beamRenderer.material.SetTextureOffset("_NoiseTex", new Vector2(-Time.time * aniDir * scrollSpeed, 0));

        // PingPong swings between 0 and 1, is floored at minWidth, then scaled by maxWidth. With
        // minWidth 0.2 and maxWidth 0.5, a swing value of 0.1 gives a width of 0.1.
        float pingPongValue = Mathf.PingPong(Time.time * pulseSpeed, 1.0f);
        pingPongValue = Mathf.Max(minWidth, pingPongValue) * maxWidth;
        lRenderer.SetWidth(pingPongValue, pingPongValue);
        lRenderer.SetPosition(0, transform.position);

        RaycastHit hit = raycaster.GetHitInfo();
        Debug.DrawLine(transform.position, hit.point, Color.cyan);
        
        // When the ray hits nothing, the far end keeps its last position.
        if(hit.transform) {
            lRenderer.SetPosition(1, hit.point);

            // Tiling grows with distance, one repeat per 10 units, so a 20-unit beam tiles the
            // texture twice.
            beamRenderer.material.mainTextureScale = new Vector2(0.1f * hit.distance, beamRenderer.material.mainTextureScale.y);
            beamRenderer.material.SetTextureScale("_NoiseTex", new Vector2(0.1f * hit.distance * noiseSize, noiseSize));

            if(pointer) {
                pointer.GetComponent<Renderer>().enabled = true;
                // move pointer to hit point (first ajust position, then set rotation
                pointer.transform.position = hit.point + (transform.position - hit.point) * 0.01f;
                pointer.transform.rotation = Quaternion.LookRotation(hit.normal, transform.up);
                Vector3 correctPointerEulerAngles = pointer.transform.eulerAngles;
                // The X angle is forced to 90 while Y and Z are kept.
                correctPointerEulerAngles.Set(90, pointer.transform.eulerAngles.y, pointer.transform.eulerAngles.z);
                pointer.transform.eulerAngles = correctPointerEulerAngles;
            }
        }
    }

}
