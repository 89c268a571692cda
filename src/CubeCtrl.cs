/*
 * Moves the local player's cube from keyboard input every frame. W/S and the arrow keys move it
 * along its facing, A/D turn it about the vertical axis, and Q/E lower and raise it. Only the
 * instance that Mirror marks as the local player reads input.
 */
using UnityEngine;
using Mirror;
using MS;

public class CubeCtrl : NetworkBehaviour
{
    /// <summary>
    /// Units per second, because each move is multiplied by Time.deltaTime.
    /// </summary>
    private float moveSpeed = 20.0f;

    /// <summary>
    /// Degrees per second; at 60 and a 0.02 s frame, each turn step is 1.2 degrees.
    /// </summary>
    private float RotateSpeed = 60;

    public GameObject cube;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Without this check, keys pressed on one machine would drive every player's cube that
        // exists there.
        if (!isLocalPlayer) return;

        LocalMove();
    }

    void LocalMove()
    {
        // W键前移
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            // Translate works in the cube's local space by default, so forward follows its current
            // yaw.
            cube.transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
        }

        // S键后移
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            cube.transform.Translate(-Vector3.forward * moveSpeed * Time.deltaTime);
        }

        //A左转
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            // Holding A and D together applies both turns, so they cancel out.
            cube.transform.Rotate(-Vector3.up * RotateSpeed * Time.deltaTime);
        }

        //D右转
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            cube.transform.Rotate(Vector3.up * RotateSpeed * Time.deltaTime);
        }
        //Q下降
        if (Input.GetKey(KeyCode.Q))
        {
            cube.transform.Translate(-Vector3.up * moveSpeed * Time.deltaTime);
        }
        //E上升
        if (Input.GetKey(KeyCode.E))
        {
            cube.transform.Translate(Vector3.up * moveSpeed * Time.deltaTime);
        }
    }
}
