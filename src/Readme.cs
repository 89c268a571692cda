/*
 * Stores readme content as an asset: icon, title, a loadedLayout flag, and sections that each
 * carry a heading, body text, link text and URL.
 */
using UnityEngine;
using System;

public class Readme : ScriptableObject
{
    [SerializeField] public Texture2D icon;
    [SerializeField] public string title;
    [SerializeField] public Section[] sections;
    [SerializeField] public bool loadedLayout;

    [Serializable]
    public class Section
    {
        [SerializeField] public string heading;
        [SerializeField] public string text;
        [SerializeField] public string linkText;
        [SerializeField] public string url;
    }
}
