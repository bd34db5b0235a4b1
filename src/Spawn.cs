/*
 * Pressing spawnKey launches a copy of objectToSpawn from spawnPoint with a random push and
 * removes it after 10 seconds.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{

    public GameObject objectToSpawn;

    public Transform spawnPoint;

    public KeyCode spawnKey = KeyCode.Space;

    

    public void Update()
    {

        if (objectToSpawn == null)
        {
            return;
        }
        if (spawnPoint == null)
        {
            return;
        }
        if (Input.GetKeyDown(spawnKey))
        {
            GameObject clone = Instantiate(objectToSpawn, spawnPoint.position, Quaternion.identity);
            // Integer Random.Range gives -10..9 sideways and 5..14 upward, scaled by 100. The
            // prefab therefore needs a Rigidbody.
            float a = Random.Range(-10, 10);
            float b = Random.Range(5,15);
            float c = Random.Range(-10, 10);
            clone.GetComponent<Rigidbody>().AddForce(a*100, b*100,c*100); 
            Destroy(clone,10);
        }
    }
}
