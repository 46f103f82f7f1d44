using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float LifeTime = 30f;
    private float lifeTimer;

	// Start is called before the first frame update
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Scaled time, so pausing via timeScale pauses the countdown; destruction happens on the
        // first frame past LifeTime.
        lifeTimer += Time.deltaTime;

        if(lifeTimer > LifeTime) Destroy(gameObject);
	}
}
