/*
 * Holds a public Vector2 o and float r, copied by value.
 */
using UnityEngine;

public struct CircleArea
{
    public Vector2 o;
    public float r;
}
