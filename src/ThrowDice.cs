/*
 * Pressing Q throws one die from every throw point. Each die gets a random forward impulse and a
 * spin, then DiceCtrl is armed to find its resting face. Every die is destroyed after 100 s
 * whether or not it has settled.
 */
using UnityEngine;

#pragma warning disable 0219
public class ThrowDice : MonoBehaviour
{
    /// <summary>
    /// With the float overload, the upper bound of maxForce plus 1 makes the impulse range 45 to
    /// 51.
    /// </summary>
    public float minForce = 45f;
    public float maxForce = 50f;
    public float torque = 10f;
    public GameObject dicePrefabObj;

    public Transform[] thorwPoints;

    void Awake()
    {
    }
    public void CreateDices()
    {
        for (int i = 0; i < thorwPoints.Length; i++)
        {
            GameObject gameObj = Instantiate(dicePrefabObj);
            // The die is parented to its throw point with a zeroed local pose, so its forward is
            // the point's forward.
            gameObj.transform.parent = thorwPoints[i];
            gameObj.transform.localPosition = Vector3.zero;
            gameObj.transform.localEulerAngles = Vector3.zero;
            gameObj.transform.localScale = Vector3.one;

            Rigidbody diceRb = gameObj.GetComponent<Rigidbody>();
            float forwardForce = UnityEngine.Random.Range(minForce, maxForce + 1f);
            // The int overload of Random.Range(-1, 1) yields only -1 or 0 per axis, so each torque
            // component is either -10 or 0.
            Vector3 randomTorque = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1)) * torque;
            diceRb.AddForce(gameObj.transform.forward * forwardForce, ForceMode.Impulse);
            diceRb.AddTorque(randomTorque, ForceMode.Impulse);

            // Armed after the forces are applied, so the die's start position is recorded where it
            // was spawned.
            gameObj.GetComponent<DiceCtrl>().InitDice();

            Destroy(gameObj, 100.0f);
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            CreateDices();
        }
    }
}
