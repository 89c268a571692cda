/*
 * One serialized key and object pair; the field named gameObject can hold any UnityEngine.Object.
 */
using System;
using UnityEngine;

[Serializable]
public class ReferenceCollectorData
{
    public string key;
    public UnityEngine.Object gameObject;
}
