using UnityEngine;

public class Ring3side : MonoBehaviour
{
    public float speedX = 0.1f;
    public float speedY = 0.1f;
    public float speedZ = 0.1f;
    public bool RingEnable;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Creating a rotation vector of type Vector3 
        Vector3 rotationVector = new Vector3(speedX, speedY, speedZ);
        // rotating the gameobject
        transform.Rotate(rotationVector);
    }

}
