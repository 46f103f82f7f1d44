using UnityEngine;

public class PulseUpDownAndRotate : MonoBehaviour
{
    public float height = 0.5f; // Height of the up and down pulse
    public float speed = 1f; // Speed of the up and down pulse
    public float rotationSpeed = 90f; // Turn around the Y axis in degrees per second

    private Vector3 startPos;

    // Start is called before the first frame update
    void Start()
    {
        // Store the initial position
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Move up and down on a sine wave around the start position
        Vector3 newPos = startPos;
        // Period is 2/speed seconds, so speed 1 gives one full up-down every 2 s, spanning
        // startPos.y ± height.
        newPos.y += Mathf.Sin(Time.time * Mathf.PI * speed) * height;
        // The whole position is reset each frame, so any other movement of this object is
        // overwritten.
        transform.position = newPos;

        // Turn around the Y axis
        transform.Rotate(new Vector3(0f, rotationSpeed * Time.deltaTime, 0f));
    }
}
