/*
 * Removes its object after DestroyTime seconds and shifts it once at start by up to
 * RandomizeIntensity on each axis, by default up to 5 on y.
 */
using UnityEngine;

public class FloatText : MonoBehaviour
{
    //Timing
    public float DestroyTime = 3f;

    //Floaty
    public Vector3 RandomizeIntensity = new Vector3(0, 5, 0);

    void Start()
    {

        Destroy(gameObject, DestroyTime);
        transform.position += new Vector3(Random.Range(-RandomizeIntensity.x, RandomizeIntensity.x), Random.Range(-RandomizeIntensity.y, RandomizeIntensity.y), Random.Range(-RandomizeIntensity.z, RandomizeIntensity.z));

    }

}
