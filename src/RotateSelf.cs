/*
 * Spins the object about its local z axis by -speed degrees per second.
 */
using MS;
using UnityEngine;

public class RotateSelf : Entity
{
    public float speed = 50;

    void Update()
    {
        float angles = -speed * Time.deltaTime;
        transform.Rotate(0, 0, angles);
    }
}
