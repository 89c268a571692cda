/*
 * Plain data holder for a version, its download address and description.
 */
using UnityEngine;

public class GameVersion 
{
    public string Version { get; set; }
    public string DownloadAddress { get; set; }
    public string Description { get; set; }
}
