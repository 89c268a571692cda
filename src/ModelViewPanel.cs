/*
 * Shows one scene object in a separate inspection view. Open detaches the object from its parent,
 * parks it at a fixed spot far below the origin under a pivot, and aims a dedicated camera at its
 * collider center. It also turns off player control, both locally and through the MirrorPlayer
 * commands. Each frame, Update passes mouse input to HandleModelView_PC: left drag moves the
 * pivot, the wheel zooms along the camera-to-center line, and right drag orbits the camera. Close
 * puts back the object's saved transform and parent, hides the camera, runs the caller's callback
 * and restores control. During Open, a product lookup decides whether the product button stays
 * visible and stores the data that button sends on.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class ModelViewPanel : UIBase
{
    /// <summary>
    /// Both speeds are degrees per unit of mouse axis, multiplied by the fixed 0.02 factor in
    /// HandleModelView_PC; an axis value of 1 at 200 turns the camera 4 degrees in that frame.
    /// </summary>
    [Header("镜头水平移动速度")]
    public float xSpeed = 200f;
    [Header("镜头垂直移动速度")]
    public float ySpeed = 200f;
    /// <summary>
    /// Pitch bounds in degrees that ClampAngle applies to y_Camera; with these defaults the camera
    /// tilts at most 50 degrees above or below level.
    /// </summary>
    [Header("镜头垂直移动最小视野")]
    public float yMinLimit = -50f;
    [Header("镜头垂直移动最大视野")]
    public float yMaxLimit = 50f;

    public RectTransform drawPanel;
    public Button productBtn;
    public Button resetBtn;
    public Transform cameraTrans;
    public Camera drawCamera;
    public Slider horizontalRotate;
    public UI_En_Ex_Pr_RL_QI leftRotate;
    public UI_En_Ex_Pr_RL_QI rightRotate;
    public Slider verticalRotate;
    public UI_En_Ex_Pr_RL_QI upRotate;
    public UI_En_Ex_Pr_RL_QI downRotate;
    public Text descriptionText;

    /// <summary>
    /// Zoom state, derived in Open from the collider size: minDistance is half the box diagonal,
    /// maxDistance is five times that, and damping is a tenth of the span, used as the step per
    /// unit of scroll or pinch.
    /// </summary>
    private float maxDistance;
    private float minDistance;
    private float curDistance;
    private float damping;

    /// <summary>
    /// Both helpers are created on first Open and reused afterwards. cameraLookCenter is the point
    /// that zoom scales toward, and its axes give orbit directions; pivot is the parent that drags
    /// move the model by.
    /// </summary>
    private Transform cameraLookCenter;
    private Transform pivot;

    /// <summary>
    /// Close uses modelParent and the original values to return the object, so they must not be
    /// reassigned while the panel is open.
    /// </summary>
    private GameObject modelObj;
    private Transform modelTrans;
    private Vector3 modelRealPos;
    private Transform modelParent;
    private Vector3 originalPos;
    private Vector3 originalAngle;
    private Vector3 originalScale;

    //鼠标移动镜头水平方向的位置变量
    private float x_Camera = 0f;
    //鼠标移动镜头垂直方向的位置变量
    private float y_Camera = 0f;

    /// <summary>
    /// Drag bookkeeping: the pivot position and the world point under the cursor at press time, so
    /// each drag frame moves the pivot by how far that world point has moved since the press.
    /// </summary>
    private Vector3 moveModelOriginalOffset;
    private Vector3 moveModelCurrentOffset;
    public Vector3 moveModelOriginalPos;

    /// <summary>
    /// canMoveModel is set only by a left press inside drawPanel and cleared on release or Close;
    /// working is true between Open and Close.
    /// </summary>
    private bool canMoveModel;
    private bool working;
    private float previousDistance_Phone_TwoTouchZoom;
    private float currentDistance_Phone_TwoTouchZoom;

    /// <summary>
    /// Optional second Open argument, invoked once by Close and then cleared.
    /// </summary>
    private System.Action closeModelViewPanelEvent;

    /// <summary>
    /// Filled by CheckObjectIsProduct only when the reply carries a non-empty uuid, passed to the
    /// cart UI, and cleared on Close.
    /// </summary>
    private Mapbox.Json.Linq.JObject productData_M;

    /// <summary>
    /// Guards one-time setup so the button listeners are not added again on later opens.
    /// </summary>
    private bool firstOpen = true;
    public override void Open(params object[] args)
    {
        if (firstOpen)
        {
            firstOpen = false;
            // The camera is unparented so that moving the panel hierarchy does not move it. Reset
            // puts the pivot back at the model center with no rotation, which undoes drags but
            // leaves the orbit angle unchanged.
            cameraTrans.SetParent(null);
            cameraTrans.localScale = Vector3.one;
            resetBtn.onClick.AddListener(() =>
            {
                pivot.position = modelRealPos;
                pivot.eulerAngles = Vector3.zero;
                pivot.localScale = Vector3.one;
            });
            productBtn.onClick.AddListener(() => OnClickProductBtn());
        }

        // Button visibility is decided in stages: hidden in the scene named EditorSpace, then kept
        // only for Stuff or Furniture, then kept only if the product lookup succeeds. Each later
        // stage runs only while the button is still active.
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            productBtn.gameObject.SetActive(false);
        }
        else
        {
            productBtn.gameObject.SetActive(true);
        }

        // Blocks player control locally and over the network; Close reverses both flags in the
        // same way.
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
        {
            var mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(true);
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
        }

        // args[0] must be a GameObject carrying ObjectCtrl and BoxCollider, or the lines below
        // throw; args[1] is optional.
        var model = args[0] as GameObject;
        var method = args.Length > 1 ? args[1] as System.Action : null;

        closeModelViewPanelEvent = method;
        modelObj = model;
        modelTrans = modelObj.transform;
        var objectCtrl = modelObj.GetComponent<ObjectCtrl>();
        descriptionText.text = objectCtrl.describe;
        if (productBtn.gameObject.activeSelf)
        {
            if (objectCtrl.objectType == ObjectType.Stuff || objectCtrl.objectType == ObjectType.Furniture)
            {
                productBtn.gameObject.SetActive(true);
            }
            else
            {
                productBtn.gameObject.SetActive(false);
            }
        }
        var boxCollider = modelObj.GetComponent<BoxCollider>();

        // For a collider of size (2,2,1) the diagonal is 3, so minDistance is 1.5, maxDistance
        // 7.5, the starting distance 1.875 and damping 0.6.
        var maxRadius = boxCollider.size.magnitude * 0.5f;
        minDistance = maxRadius;
        maxDistance = maxRadius * 5f;
        curDistance = boxCollider.size.magnitude * 0.5f * 1.25f;
        damping = Mathf.Abs(maxDistance - minDistance) * 0.1f;

        // With worldPositionStays false, the old local values become world values. originalPos
        // therefore holds the former local position, which Close restores under the same parent.
        modelParent = modelTrans.parent;

        modelTrans.SetParent(null, false);
        originalPos = modelTrans.position;
        originalAngle = modelTrans.eulerAngles;
        originalScale = modelTrans.localScale;

        // Identity rotation and unit scale are needed so that the collider center offset added
        // below is already in world units.
        modelTrans.position = new Vector3(0f, -5000f, 0f);
        modelTrans.eulerAngles = Vector3.zero;
        modelTrans.localScale = Vector3.one;

        modelRealPos = modelTrans.position + boxCollider.center;

        // With zero rotation, forward is world +Z, so the camera sits on that side of the center
        // and looks back along -Z; its yaw therefore reads 180 and its pitch 0.
        cameraTrans.position = modelRealPos + modelTrans.forward * curDistance;

        cameraTrans.rotation = Quaternion.LookRotation(modelRealPos - cameraTrans.position);

        cameraTrans.gameObject.SetActive(true);

        // Orbit angles start from the camera's current rotation, so the first right drag continues
        // from this view without a jump.
        x_Camera = cameraTrans.eulerAngles.y;
        y_Camera = cameraTrans.eulerAngles.x;

        if (pivot == null)
        {
            pivot = new GameObject("ModelViewPivot").transform;
        }

        pivot.position = modelRealPos;
        pivot.eulerAngles = Vector3.zero;
        pivot.localScale = Vector3.one;

        // worldPositionStays true keeps the model where it is, so only later pivot moves shift it.
        modelTrans.SetParent(pivot, true);

        if (cameraLookCenter == null)
        {
            cameraLookCenter = new GameObject("CameraLookCenter").transform;
        }

        cameraLookCenter.position = modelRealPos;
        cameraLookCenter.eulerAngles = Vector3.zero;
        cameraLookCenter.localScale = Vector3.one;

        working = true;

        if (productBtn.gameObject.activeSelf)
        {
            // The lookup is a blocking web request, so Open finishes only after the reply or the
            // error arrives.
            var has2DPictureComponent = CheckObjectIsProduct(objectCtrl.fileID);
            if (has2DPictureComponent)
            {
                productBtn.gameObject.SetActive(true);
            }
            else
            {
                productBtn.gameObject.SetActive(false);
            }
        }
        base.Open(args);
    }

    public override void Close()
    {
        // Releases lockExpose on a GlobalObjectItem before the model reference is dropped below.
        var globalObject = modelObj.GetComponent<GlobalObjectItem>();
        if (globalObject != null)
        {
            globalObject.lockExpose = false;
        }
        moveModelOriginalOffset = Vector3.zero;
        moveModelCurrentOffset = Vector3.zero;
        // Detaching with worldPositionStays false and then reparenting the same way restores the
        // saved values as local values under the original parent, matching how Open recorded them.
        modelTrans.SetParent(null, false);
        modelTrans.position = originalPos;
        modelTrans.eulerAngles = originalAngle;
        modelTrans.localScale = originalScale;
        modelTrans.SetParent(modelParent, false);

        cameraTrans.gameObject.SetActive(false);

        modelObj = null;
        modelTrans = null;
        canMoveModel = false;
        working = false;

        // The callback runs before player control is restored.
        closeModelViewPanelEvent?.Invoke();
        closeModelViewPanelEvent = null;

        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
        {
            var mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(false);
            mirrorPlayer.CmdSetCanCtrlUserBool(true);
        }
        productData_M = null;
        base.Close();
    }

    protected override void Update()
    {
        base.Update();
        // PC端
        HandleModelView_PC();
    }

    private void HandleModelView_PC()
    {
        if (modelTrans != null)
        {
            // Only the press and the scroll need the pointer inside drawPanel; a drag or orbit
            // that has started keeps working when the pointer leaves it.
            var isInRT = RectTransformUtility.RectangleContainsScreenPoint(drawPanel, Input.mousePosition);
            // The branches are else-if, so at most one action runs per frame, and a press takes
            // precedence over scroll and orbit.
            if (isInRT && Input.GetMouseButtonDown(0))
            {
                if (working)
                {
                    moveModelOriginalPos = pivot.position;
                    // The cursor is projected to a plane just past the camera's distance to the
                    // model, so dragging moves the model about as far as the cursor moves on
                    // screen.
                    moveModelOriginalOffset = drawCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, curDistance + 0.01f));
                    canMoveModel = true;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                canMoveModel = false;
            }
            else if (isInRT && Input.mouseScrollDelta != Vector2.zero)
            {
                var scrollSpeed = Input.GetAxis("Mouse ScrollWheel");
                // A positive scroll moves the camera closer: an axis value of 0.1 with damping 0.6
                // cuts the distance by 0.06, clamped to the min and max.
                curDistance -= damping * scrollSpeed;
                curDistance = Mathf.Clamp(curDistance, minDistance, maxDistance);
                // Keeps the camera's direction from the look center and changes only its distance;
                // rotation is left untouched.
                cameraTrans.position = cameraLookCenter.position + (cameraTrans.position - cameraLookCenter.position).normalized * curDistance;
            }
            else if (canMoveModel && Input.GetMouseButton(0))
            {
                moveModelCurrentOffset = drawCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, curDistance + 0.01f));
                pivot.position = moveModelOriginalPos + (moveModelCurrentOffset - moveModelOriginalOffset);
            }
            else if (Input.GetMouseButton(1))
            {
                // The 0.02 factor is a fixed step per frame, not the frame time.
                if (cameraTrans != null && modelTrans != null)
                {
                    //镜头的水平方向的旋转角度等于鼠标水平移动的距离 * 镜头水平移动速度 * 帧数
                    x_Camera += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                    //镜头的垂直方向的旋转角度等于鼠标垂直移动的距离 * 镜头垂直移动速度 * 帧数
                    y_Camera -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
                    //调用ClampAngle方法限制镜头垂直的最大和最大视野；
                    y_Camera = ClampAngle(y_Camera, yMinLimit, yMaxLimit);
                    //镜头的方向等于模型本地坐标系的朝向（以镜头所看的物体为中心点）乘以镜头旋转后的方向
                    var dir = cameraLookCenter.TransformDirection(Quaternion.Euler(y_Camera, x_Camera, 0) * Vector3.forward).normalized;
                    var targetRotation = Quaternion.LookRotation(dir, Vector3.up);
                    // The camera sits opposite its view direction from modelRealPos. Pivot drags
                    // move the model, but they do not move this orbit center.
                    var targetPos = modelRealPos + -dir * curDistance;
                    cameraTrans.rotation = targetRotation;
                    cameraTrans.position = targetPos;
                }
            }
        }
    }

    /// <summary>
    /// Touch counterpart to HandleModelView_PC: one finger orbits, and two fingers either pan the
    /// pivot or pinch-zoom.
    /// </summary>
    private void HandleModelView_Phone()
    {
        if (modelTrans != null)
        {
            if (Input.touchCount == 1)
            {
                //当屏幕上只有1个手指的时候，且为移动状态的时候，视角进行改动
                if (cameraTrans != null)
                {
                    Touch t = Input.GetTouch(0);
                    //镜头的水平方向的旋转角度等于手指水平移动的距离 * 镜头水平移动速度 * 帧时间 * 调整阈值
                    x_Camera += t.deltaPosition.x * xSpeed * Time.deltaTime * 0.04f;
                    //镜头的垂直方向的旋转角度等于手指垂直移动的距离 * 镜头垂直移动速度 * 帧时间 * 调整阈值
                    y_Camera -= t.deltaPosition.y * ySpeed * Time.deltaTime * 0.04f;
                    //调用ClampAngle方法限制镜头垂直的最大和最大视野；
                    y_Camera = ClampAngle(y_Camera, yMinLimit, yMaxLimit);
                    //镜头的方向等于模型本地坐标系的朝向（以镜头所看的物体为中心点）乘以镜头旋转后的方向
                    var dir = cameraLookCenter.TransformDirection(Quaternion.Euler(y_Camera, x_Camera, 0) * Vector3.forward).normalized;
                    var targetRotation = Quaternion.LookRotation(dir, Vector3.up);
                    var targetPos = modelRealPos + -dir * curDistance;
                    cameraTrans.rotation = targetRotation;
                    cameraTrans.position = targetPos;
                }
            }
            else if (Input.touchCount == 2)
            {
                // 放大和缩小
                Touch t0 = Input.GetTouch(0);
                Touch t1 = Input.GetTouch(1);

                Vector2 v2_0 = t0.position;
                Vector2 v2_1 = t1.position;

                currentDistance_Phone_TwoTouchZoom = Vector2.Distance(v2_0, v2_1);

                // Pan is state 1 and zoom is state 2; a frame that sets neither changes nothing.
                byte state = 0; //0-none   1-delta   2-zoom

                // When a finger lands, the baseline distance and drag origin are reset, so the
                // first moving frame does not jump.
                if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began)
                {
                    previousDistance_Phone_TwoTouchZoom = currentDistance_Phone_TwoTouchZoom;
                    state = 0;

                    moveModelOriginalPos = pivot.position;
                    moveModelOriginalOffset = drawCamera.ScreenToWorldPoint(new Vector3(t0.position.x, t0.position.y, curDistance + 0.01f));
                }
                else if (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved)
                {//说明双指在移动，但有可能是在拖动模型 或者是在缩放大小
                    if (t0.phase == TouchPhase.Moved && t1.phase == TouchPhase.Moved)
                    {//两个手指都在动，此时根据手指移动方向与数量进行判断,夹角为135――45
                        //这个方法在计算的时候采用的是骨骼向量，因此不受到角度的影响，得到的角度都是起点指向终点
                        float deltaAngle_TwoTouch = Vector2.Angle(t0.deltaPosition, t1.deltaPosition);
                        if (deltaAngle_TwoTouch < 45)
                        {
                            state = 1;
                        }
                        else if (deltaAngle_TwoTouch > 135)
                        {
                            state = 2;
                        }
                        else
                        {
                            state = 0;
                        }
                    }
                    else
                    {
                        state = 2;
                    }
                }
                else if (t0.phase == TouchPhase.Ended || t1.phase == TouchPhase.Ended)
                {
                    state = 0;
                }

                if (state == 1)
                {
                    moveModelCurrentOffset = drawCamera.ScreenToWorldPoint(new Vector3(t0.position.x, t0.position.y, curDistance + 0.01f));
                    // The pivot follows only half of the first finger's world movement.
                    pivot.position = moveModelOriginalPos + (moveModelCurrentOffset - moveModelOriginalOffset) * 0.5f;
                }
                else if (state == 2)
                {
                    // Spreading the fingers 20 pixels with damping 0.6 at a delta time of 0.02
                    // moves the camera 0.024 closer.
                    var distance = currentDistance_Phone_TwoTouchZoom - previousDistance_Phone_TwoTouchZoom;
                    curDistance -= damping * distance * Time.deltaTime * 0.1f;
                    curDistance = Mathf.Clamp(curDistance, minDistance, maxDistance);
                    cameraTrans.position = cameraLookCenter.position + (cameraTrans.position - cameraLookCenter.position).normalized * curDistance;
                }
                // Stored every two-finger frame, so the next zoom uses only that frame's change.
                previousDistance_Phone_TwoTouchZoom = currentDistance_Phone_TwoTouchZoom;
            }
        }
    }

    /// <summary>
    /// Unwraps by one turn only when beyond ±360 and then clamps: 370 becomes 10 and stays 10,
    /// while 100 clamps to 50 with the default limits.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// The user id comes from SpaceObjectItem first, then from GlobalObjectItem, and stays null if
    /// neither is present; the stored product data goes to the cart UI.
    /// </summary>
    private void OnClickProductBtn()
    {
        var objCtrl = modelObj.GetComponent<ObjectCtrl>();
        string userID = null;
        if (modelObj.GetComponent<SpaceObjectItem>() != null)
            userID = modelObj.GetComponent<SpaceObjectItem>().UserID;
        else if (modelObj.GetComponent<GlobalObjectItem>() != null)
            userID = modelObj.GetComponent<GlobalObjectItem>().UserID;
        UIMgr.Ins.Open2DUI(UIType.AddModelToShoppingCart, userID, objCtrl.fileID, productData_M, modelObj);
    }

    /// <summary>
    /// 查询当前3D物体是不是商品
    /// </summary>
    /// <param name="fileID"></param>
    /// <returns></returns>
    private bool CheckObjectIsProduct(string fileID)
    {
        // Sends a bodiless POST with the user, session and material ids in the query. Returns true
        // only when the reply has status "200" and its data holds a non-empty uuid; network and
        // parse errors are logged and give false.
        var isProduct = false;
        var url = "https://www.metaspace.example/api/v1" + "/game/product/getProductInfo" + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialId=" + fileID;
        string str = "";
        try
        {
            string serverUrl = url;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // These ServicePointManager settings are process-wide and apply to every later
            // HttpWebRequest, not just this one.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            System.Net.HttpWebRequest mycmd = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(serverUrl);

            mycmd.Method = "POST";
            mycmd.ContentType = "application/json";

            System.Net.HttpWebResponse result = (System.Net.HttpWebResponse)mycmd.GetResponse();
            // The reader decodes the reply using the name from ContentEncoding, and falls back to
            // UTF-8 when that is empty.
            string charset = result.ContentEncoding;
            if (charset == null || charset.Length < 1)
                charset = "UTF-8";
            System.IO.StreamReader reader = new System.IO.StreamReader(result.GetResponseStream(), System.Text.Encoding.GetEncoding(charset));
            str = reader.ReadToEnd();

            Debugger.Log("检查当前物体是否为商品服务器的返回消息：" + str);
        }
        catch (System.Exception ex)
        {
            Debugger.Log("检查当前物体是否为商品的服务器接口出错：" + ex.Message);
        }

        // An empty reply, whether from an error or an empty body, returns false without parsing.
        if (string.IsNullOrEmpty(str))
            return isProduct;

        Mapbox.Json.Linq.JObject st;
        try
        {
            st = Mapbox.Json.Linq.JObject.Parse(str);
        }
        catch (System.Exception ex)
        {
            Debugger.Log("Product check response parse error: " + ex.Message);
            return isProduct;
        }

        // The status field is compared as text, so it counts whether it was sent as a number or a
        // string.
        if (st["status"]?.ToString() == "200")
        {
            var productData = st["data"].ToString();
            try
            {
                if (string.IsNullOrEmpty(productData))
                {
                    Debugger.Log("该资源对应的商品信息是空的！");
                }
                else
                {
                    var productJObject = Mapbox.Json.Linq.JObject.Parse(productData);
                    // Only a non-empty uuid marks the object as a product, and only then is the
                    // parsed data kept for the cart button.
                    if (string.IsNullOrEmpty(productJObject["uuid"].ToString()))
                    {
                        Debugger.Log("该资源对应的商品信息是空的！");
                    }
                    else
                    {
                        isProduct = true;
                        productData_M = productJObject;
                        Debugger.Log("该资源对应的商品信息是存在的！");
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debugger.Log(" SetPictObjInfo dataError:" + ex.ToString());
            }
        }
        else
        {
            Debugger.Log("检查当前物体是否为商品服务器的返回消息这个行为本身是成功的，但是返回的约定码不对，不是200");
        }
        return isProduct;
    }

    /// <summary>
    /// Accepts the server certificate only when the TLS check reported no policy errors.
    /// </summary>
    private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }
}
