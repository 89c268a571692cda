using UnityEngine;

public class ObjRotate : MonoBehaviour
{
    public float rotateSpeed = 200;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Spins around the negative local Z axis, clockwise on screen for a UI element, at
        // rotateSpeed degrees per second.
        transform.Rotate(-Vector3.forward, rotateSpeed * Time.deltaTime, Space.Self);
    }
}
