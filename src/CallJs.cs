/*
 * Empty Unity component that declares only a parameterless constructor.
 */
using UnityEngine;
using System.Runtime.InteropServices;//导入库


public class CallJs : MonoBehaviour
{
    public CallJs() { }
}
