/*
 * Cuts into pieces any object with a SplitObject component that enters this object's trigger,
 * hiding the pieces that fall inside this object's bounds. OnTriggerEnter filters the entering
 * object. SetSplitObject then slices it by up to four planes taken in turn from this object's
 * bound corners, cutting further only the pieces whose bounds center lies outside this object's
 * bounds.
 */
using Crosstales;
using SplitMesh;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PolygonCollionCheck : MonoBehaviour
{
    public Button btnTest;

    // Start is called before the first frame update
    void Start()
    {
        // The test button only logs the click.
        btnTest.onClick.AddListener(() =>
        {
            Debugger.Log("点击");
        });
    }
    List<SplitObject> splits = new List<SplitObject>();

    // Update is called once per frame
    void Update()
    {

    }

    List<GameObject> collisionObjects = new List<GameObject>();
    void SetSplitObject(GameObject hit)
    {
        splits.Clear();
        // Nothing happens unless the entering object carries a SplitObject.
        SplitObject collider = hit.transform.GetComponent<SplitObject>();
        if (collider)
        {
            // These bounds supply both the corners that define the cutting planes and the box
            // whose Contains decides which pieces to hide.
            var thisbounds = gameObject.CTGetBounds();
            Debugger.Log("bounds.size:" +thisbounds.size);
            Vector3[] pt = MathCalc.GetBoundsAllPoints(thisbounds);
            Plane pt_yoz = new Plane(pt[0], pt[4], pt[3]);//左面,x

            Plane pt_xoz = new Plane(pt[0], pt[1], pt[4]);//前面,z
            Plane pt_xoy = new Plane(pt[1], pt[2], pt[4]);//上面,y

            Plane pt_yoz1 = new Plane(pt[2], pt[3], pt[6]);//右面,x


            if (!splits.Contains(collider))
            {
                Debugger.Log("1111");
                var temps = collider.SplitAndReturn(pt_yoz);
                foreach (var temp in temps)
                {
                    // A piece is hidden and not cut again once its bounds center lies in the box.
                    // For example, with the box centered at (0,0,0) with size (2,2,2), a piece
                    // centered at (0.5,0,0) is hidden, while one at (3,0,0) goes on to the next
                    // plane.
                    if (thisbounds.Contains(temp.CTGetBounds().center))
                    {
                        temp.SetActive(false);
                        continue;
                    }

                    var temps2 = temp.transform.GetComponent<SplitObject>().SplitAndReturn(pt_xoz);
                    foreach (var temp2 in temps2)
                    {
                        if (thisbounds.Contains(temp2.CTGetBounds().center))
                        {
                            temp2.SetActive(false);
                            continue;
                        }

                        var temps3 = temp2.transform.GetComponent<SplitObject>().SplitAndReturn(pt_xoy);

                        foreach (var temp3 in temps3)
                        {
                            if (thisbounds.Contains(temp3.CTGetBounds().center))
                            {
                                temp3.SetActive(false);
                                continue;
                            }
                            // The fourth cut is the last; its inside pieces are hidden and the
                            // rest stay as they are.
                            var temps4 = temp3.transform.GetComponent<SplitObject>().SplitAndReturn(pt_yoz1);
                            foreach (var temp4 in temps4)
                            {
                                if (thisbounds.Contains(temp4.CTGetBounds().center))
                                {
                                    temp4.SetActive(false);
                                }
                            }
                        }
                    }
                }
                splits.Add(collider);
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
    }

    //需要collider在移动中检测，释放才能检测collider以内的物块，别的不会检测。
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject)
        {
            if (collisionObjects.Contains(other.gameObject))
            {
                return;
            }
            // Names containing Clone, which Unity's Instantiate appends to copies, are ignored.
            if (other.gameObject.name.Contains("Clone"))
            {
                return;
            }

            SetSplitObject(other.gameObject);
        }
    }
}
