/*
 * While initialized, spawns a random prefab at a random spawning point every maxTime seconds. Each
 * spawned object is parented here, given its rotation and a uniform scale, has its Mover enabled,
 * and is destroyed after 2 seconds.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

    public GameObject[] objectsToSpawn;
    public float objectScale = 1;
    public float maxTime = 0.5f;
    public float currentTime = 0f;
    public bool initialized = false;
    public Transform[] SpawningPoints;
    public Vector3 initRotation;
    private Vector3 SpawnPosition;
    // Use this for initialization
    void Start () {
	
	}

    public void Initialize()
    {
        initialized = true;

    }
    public void DesInitialize()
    {
        initialized = false;
        // Resetting the timer makes the next Initialize wait a full interval before the first
        // spawn.
        currentTime = 0f;
    }

	// Update is called once per frame
	void Update () {
        if (initialized)
        {
            currentTime += Time.deltaTime;
            // The timer is reset to zero rather than reduced by maxTime, so each interval runs up
            // to one frame longer than maxTime.
            if (currentTime > maxTime)
            {
                currentTime = 0f;
                SpawnPosition = SpawningPoints[Random.Range(0, SpawningPoints.Length)].position;
                GameObject spawnedObject = Instantiate(objectsToSpawn[Random.Range(0, objectsToSpawn.Length)], SpawnPosition, Quaternion.identity);
                // Angles are set before parenting, so they apply in world space and are kept when
                // the parent changes.
                spawnedObject.transform.localEulerAngles = initRotation;
                spawnedObject.transform.parent = gameObject.transform;
                // Every prefab in objectsToSpawn needs a Mover component for this line.
                spawnedObject.GetComponent<Mover>().enabled = true;
                spawnedObject.transform.localScale = new Vector3(objectScale, objectScale, objectScale);
                Destroy(spawnedObject, 2f);
            }
        }
    }
}
