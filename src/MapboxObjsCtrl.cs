/*
 * Deactivates any object this one touches whose name contains Tree, Variant, Dog or Cat, checking
 * on collision enter, stay and exit alike. The match is a case-sensitive substring test on the
 * other object's name, so names like PalmTree or Dog (Clone) match.
 */
using System;
using UnityEngine;

public class MapboxObjsCtrl : MonoBehaviour
{
    private void OnEnable()
    {
        
    }
    
    /// <summary>
    /// Each check is independent: a name matching several keywords calls SetActive(false) more than
    /// once, which changes nothing further.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name.Contains("Tree"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Variant"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Dog"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Cat"))
        {
            collision.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Runs the same checks on every physics step that the contact lasts.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.name.Contains("Tree"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Variant"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Dog"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Cat"))
        {
            collision.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Exit applies the same checks, so a matching object is deactivated even if only this callback
    /// reports the contact.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.name.Contains("Tree"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Variant"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Dog"))
        {
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.name.Contains("Cat"))
        {
            collision.gameObject.SetActive(false);
        }
    }
}
