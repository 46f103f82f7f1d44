/*
 * Fades the mesh's material color toward a random RGB color over changeTime seconds, holds it for
 * waitTime seconds, then restarts the coroutine from the current color, so the cycle repeats.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class ColorRandomizer : MonoBehaviour
{
    public float changeTime;
    public float waitTime;

    private Color color;
    private MeshRenderer mr;
    void Start()
    {
        mr = GetComponent<MeshRenderer>();
        StartCoroutine("ChangeColor");
    }


    System.Collections.IEnumerator ChangeColor()
    {
        //note color
        color = mr.material.color;
        //pick random color
        float r = UnityEngine.Random.Range(0f, 1f);
        float g = UnityEngine.Random.Range(0f, 1f);
        float b = UnityEngine.Random.Range(0f, 1f);
        Color newColor = new Color(r, g, b);

        //mix colors together
        float t = 0f;
        while(t < 1f)
        {
            mr.material.color = Color.Lerp(color, newColor, t);
            // Each frame adds its share of changeTime, e.g. changeTime 2 at 60 fps adds about
            // 0.0083, ending after about 120 frames.
            t += (Time.deltaTime / changeTime);
            yield return null;
        }
        yield return new WaitForSeconds(waitTime);
        StartCoroutine("ChangeColor");
    }
}
