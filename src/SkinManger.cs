/*
 * Copies skinned meshes from a source hierarchy onto a target hierarchy and rebinds their bones by
 * name. ReplacePartsSkins groups source renderers under a short key, gives each key an empty child
 * of target with its own SkinnedMeshRenderer, collects target's transforms into hips, then applies
 * every avatarStr pair through the string overload of changeMesh. ReplaceAllSkins works per
 * renderer name, hides a same-named child it replaces and copies the mesh at once through the
 * renderer overload. ReplaceOthers clones matching source objects under target. data, targetSmr
 * and hips are shared, and hips must be filled before either changeMesh overload runs.
 */
using System.Collections.Generic;
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.UI;

public class SkinManger : MonoBehaviour
{
    public Transform target;
    public Transform source;
    /// <summary>
    /// Target and its active descendants, which serve as bone candidates; both changeMesh overloads
    /// look source bone names up in it.
    /// </summary>
    private Transform[] hips;
    void Start()
    {
    }

    void ReplaceOthers()
    {
        var links = source.GetComponentsInRealChildren<Transform>();
        foreach (var link in links)
        {
            // Case-sensitive substring tests, so a name such as "Hats_01" also matches; each match
            // is cloned with its whole subtree.
            if (link.gameObject.name.Contains("Accessories")
                || link.gameObject.name.Contains("Armature")
                || link.gameObject.name.Contains("Hairstyles")
                || link.gameObject.name.Contains("Hats"))
            {
                GameObject obj = Instantiate(link.gameObject);
                // Assigning parent keeps the clone's world pose, not its local one.
                obj.transform.parent = target;
            }

        }
    }

    void ReplaceAllSkins()
    {
        // Gathered before the new children below are added, so only the existing target hierarchy
        // supplies bones.
        hips = target.GetComponentsInChildren<Transform>();
        var parts = source.GetComponentsInChildren<SkinnedMeshRenderer>();
        Debugger.Log("SkinnedMeshRenderer parts:" + parts.Length);

        foreach (var part in parts)
        {
            string name = part.name;

            // Here data only records names already handled, so a later renderer with the same name
            // is skipped.
            if(!data.ContainsKey(name))
            {
                data.Add(name, new Dictionary<string, Transform>());
                // Find with a plain name checks direct children only; a hit is hidden and
                // remembered in reservedNames instead of destroyed.
                Transform oldTransform = target.Find(name);
                if(oldTransform!=null)
                {
                    reservedNames.Add(name);
                    oldTransform.gameObject.SetActive(false);
                }

                GameObject newTarget = new GameObject();
                newTarget.name = name;
                newTarget.transform.parent = target;
                // The source renderer's local pose is reused relative to target.
                newTarget.transform.localPosition = part.transform.localPosition;
                newTarget.transform.localRotation = part.transform.localRotation;
                changeMesh(part.transform.GetComponent<SkinnedMeshRenderer>(), newTarget.AddComponent<SkinnedMeshRenderer>());
            }



        }


    }

    private Dictionary<string, Dictionary<string, Transform>> data = new Dictionary<string, Dictionary<string, Transform>>();
    private Dictionary<string, SkinnedMeshRenderer> targetSmr = new Dictionary<string, SkinnedMeshRenderer>();

    void ReplacePartsSkins()
    {
        var parts = source.GetComponentsInChildren<SkinnedMeshRenderer>();
        Debugger.Log("SkinnedMeshRenderer parts:" + parts.Length);

        foreach (var part in parts)
        {
            string[] nameParts = part.name.Split('_');
            // Keys join the first three underscore-separated pieces without separators, e.g.
            // "Body_Head_003_LOD0" becomes "BodyHead003"; a name with fewer than two underscores
            // throws IndexOutOfRangeException.
            string name = nameParts[0] + nameParts[1] + nameParts[2];

            if (!data.ContainsKey(name))
            {
                data.Add(name, new Dictionary<string, Transform>());

                GameObject newTarget = new GameObject();
                newTarget.name = name;
                newTarget.transform.parent = target;
                newTarget.transform.localPosition = part.transform.localPosition;
                newTarget.transform.localRotation = part.transform.localRotation;

                targetSmr.Add(name, newTarget.AddComponent<SkinnedMeshRenderer>());

                Debugger.Log("SpartObj.name:"+ newTarget.name);
                // The source transform is stored in the inner dictionary under the same key as the
                // outer one.
                data[name].Add(name, part.transform);
            }
        }


        // Gathered after the new children exist, so they are bone candidates as well.
        hips = target.GetComponentsInChildren<Transform>();

        foreach (var hip in hips)
        {
            Debugger.Log(hip.name);
        }

        // Each avatarStr row is passed as a part key and an item key.
        for (int i = 0; i < avatarStr.GetLength(0); i++)
        {
            changeMesh(avatarStr[i, 0], avatarStr[i, 1]);
        }
    }

    public void changeMesh(string part, string item)
    {
        // Throws KeyNotFoundException if part or item was never registered by ReplacePartsSkins.
        SkinnedMeshRenderer smr = data[part][item].GetComponent<SkinnedMeshRenderer>();

        // For each source bone the first same-named transform in hips is taken; a bone with no
        // match is left out of the list.
        List<Transform> bones = new List<Transform>();
        foreach (var link in smr.bones)
        {
            foreach (var hip in hips)
            {
                if (hip.name != link.name)
                {
                    Debugger.Log("hip.name != bone.name" + hip.name + "!=" + link.name);
                    continue;
                }
                bones.Add(hip);
                break;
            }
        }

        // targetSmr holds a renderer only for keys that ReplacePartsSkins created.
        targetSmr[part].sharedMesh = smr.sharedMesh;
        targetSmr[part].bones = bones.ToArray();
        targetSmr[part].materials = smr.materials;
    }

    /// <summary>
    /// Rows of part key and item key read by ReplacePartsSkins.
    /// </summary>
    private string[,] avatarStr = new string[,] {
        {"head","003"},
    };


    private List<string> reservedNames=new List<string>();

    /// <summary>
    /// Same name-based bone rebinding as the string overload, but on renderers passed in directly
    /// and without logging mismatches.
    /// </summary>
    public void changeMesh(SkinnedMeshRenderer smr, SkinnedMeshRenderer targetSmr)
    {
        List<Transform> bones = new List<Transform>();
        foreach (var link in smr.bones)
        {
            foreach (var hip in hips)
            {
                if (hip.name != link.name)
                {
                    continue;
                }
                bones.Add(hip);
                break;
            }

        }

        targetSmr.sharedMesh = smr.sharedMesh;
        targetSmr.bones = bones.ToArray();
        targetSmr.materials = smr.materials;
    }

    private List<GameObject> gameObjects = new List<GameObject>();
}
