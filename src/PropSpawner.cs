/*
 * Scatters numberOfPropsToSpawn random props over a rectangle centred on the world origin at
 * spawnHeight, parenting each one to this spawner.
 */
using UnityEngine;

public class PropSpawner : MonoBehaviour
{
    public int numberOfPropsToSpawn = 100;
    public float arenaX = 200;
    public float arenaZ = 200;

    public float spawnHeight = 10f;

    public GameObject[] props;


    // Start is called before the first frame update
    void Start()
    {
        for(var i = 0; i< numberOfPropsToSpawn; i++)
        {
            var spawnLocation = new Vector3(Random.Range(-arenaX, arenaX), spawnHeight, Random.Range(-arenaZ, arenaZ));
            // Each component is an integer from -10 to 0, because the int overload of Random.Range
            // excludes its maximum.
            var randomRotation = new Quaternion(Random.Range(-10, 1), Random.Range(-10, 1), Random.Range(-10, 1), Random.Range(-10, 1));
            Instantiate(props[Random.Range(0, props.Length)], spawnLocation, randomRotation, this.transform);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
