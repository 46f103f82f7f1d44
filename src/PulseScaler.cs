using UnityEngine;

public class PulseScaler : MonoBehaviour
{
    [Header("Pulse Settings")]
    public float frequency = 1f; // Frequency of the pulse (cycles per second)
    public float minScale = 0.5f; // Minimum scale value
    public float maxScale = 1.5f; // Maximum scale value

    [Header("Axis Toggle")]
    public bool scaleX = true; // Toggle X-axis scaling
    public bool scaleY = true; // Toggle Y-axis scaling
    public bool scaleZ; // Toggle Z-axis scaling

    private Vector3 initialScale; // To store the original scale

    void Start()
    {
        // Store the initial scale of the GameObject
        initialScale = transform.localScale;
    }

    void Update()
    {
        // Calculate the scale factor using sine wave
        float scaleFactor = Mathf.Lerp(minScale, maxScale, (Mathf.Sin(Time.time * frequency * Mathf.PI * 2) + 1) / 2);

        // Adjust the scale for enabled axes
        float newScaleX = scaleX ? scaleFactor : initialScale.x;
        float newScaleY = scaleY ? scaleFactor : initialScale.y;
        float newScaleZ = scaleZ ? scaleFactor : initialScale.z;

        // Apply the new scale
        transform.localScale = new Vector3(newScaleX, newScaleY, newScaleZ);
    }
}
