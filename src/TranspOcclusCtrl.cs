/*
 * Declares an empty component with no fields or handlers of its own.
 */
using CesiumForUnity;
using Mapbox.Unity.Map;
using UnityEngine;


public class TranspOcclusCtrl : MonoBehaviour
{

}
