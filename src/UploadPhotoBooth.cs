/*
 * Subclass of UploadEBookPanel adding only an empty constructor.
 */
using UnityEngine;
using YooAsset;

public class UploadPhotoBooth : UploadEBookPanel
{
    public UploadPhotoBooth()
    {
    }
}
