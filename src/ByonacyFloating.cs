using UnityEngine;

public class ByonacyFloating : MonoBehaviour
{
    public float amplitude = 0.5f; // Height of the "bounce"
    public float frequency = 1f;  // Speed of the "bounce"

    private Vector3 startPos;

    void Start()
    {
        // Store the initial position
        startPos = transform.position;
    }

    void Update()
    {
        // Calculate new position using a sine wave
        Vector3 newPos = startPos;
        // Sine of fixedTime·π·frequency repeats every 2/frequency seconds, so frequency 1 gives
        // one full bounce every 2 s, spanning startPos.y ± amplitude.
        newPos.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequency) * amplitude;

        // Apply the new position
        transform.position = newPos;
    }
}
