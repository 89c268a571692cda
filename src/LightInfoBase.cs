/*
 * Runs an edit panel for the selected scene object. It has sliders and input fields for world
 * position, Y rotation and uniform scale, and, when assigned, for the range, spot angle and
 * intensity of the object's light. Each slider only writes its value into its paired field as
 * text. The field's change handler then parses and clamps that text, sets the slider and applies
 * the value to the object, so both controls reach the object through one path. Every frame Update
 * copies the object's state back into the controls, and focus checks keep most values from being
 * overwritten while they are typed. The selection is cleared whenever the panel is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

/// <summary>
/// 通用灯光
/// </summary>
public class LightInfoBase : MonoBehaviour
{
    //set position
    [Header("Set positon")]
    public Button btnResetPos;
    /// <summary>
    /// Position controls edit world position, not local position; the field handlers clamp typed
    /// values to the range -100 to 100.
    /// </summary>
    public Slider sliderPosX;
    public Slider sliderPosY;
    public Slider sliderPosZ;
    public InputField inputFieldPosX;
    public InputField inputFieldPosY;
    public InputField inputFieldPosZ;

    //set rotation
    [Header("Set rotation")]
    public Button btnResetRotate;
    /// <summary>
    /// Rotation edits only the Y Euler angle. Minus signs are stripped from typed text, and values
    /// of 360 or more become 359.99.
    /// </summary>
    public Slider sliderRotate;
    public InputField inputFieldRotate;

    //set scale
    [Header("Set scale")]
    public Button btnResetScale;
    /// <summary>
    /// Scale is uniform: one value is applied to all three axes and read back from the X axis.
    /// </summary>
    public Slider sliderScale;
    public InputField inputFieldScale;

    //set light range
    [Header("Set light range")]
    public Button btnResetLightRange;
    /// <summary>
    /// The light range, spot angle and intensity controls may be left unassigned; Awake wires each
    /// one only when it is present.
    /// </summary>
    public Slider sliderLightRange;
    public InputField inputFieldLightRange;
    //set spot angle
    [Header("Set spot angle")]
    public Button btnResetSpotAngle;
    public Slider sliderSpotAngle;
    public InputField inputFieldSpotAngle;
    //set intensity
    [Header("Set intensity")]
    public Button btnResetIntensity;
    public Slider sliderIntensity;
    public InputField inputFieldIntensity;
    //set color
    [Header("Set color")]
    public Color lightColor = Color.white;
    //set delete obj
    [Header("Delete object")]
    public Button btnDelete;

    /// <summary>
    /// UpdateSpaceLightInfo restores this picker's markers, hue and sprite from the picker state
    /// stored on the selected object.
    /// </summary>
    public ColorPick colorPick;

    #region 设置当前选中对象

    //当前选中的物体
    public GameObject currSelectedObj;

    #endregion


    //初始化面板数据
    private void Awake()
    {
        //position
        sliderPosX.onValueChanged.AddListener(OnSliderChangePosX);
        // Setting a field's text raises its onValueChanged. The slider listener's text write
        // therefore runs the field listener, and that is where the object actually changes.
        inputFieldPosX.onValueChanged.AddListener(OnInputFieldChangePosX);
        sliderPosY.onValueChanged.AddListener(OnSliderChangePosY);
        inputFieldPosY.onValueChanged.AddListener(OnInputFieldChangePosY);
        sliderPosZ.onValueChanged.AddListener(OnSliderChangePosZ);
        inputFieldPosZ.onValueChanged.AddListener(OnInputFieldChangePosZ);

        //rotate
        sliderRotate.onValueChanged.AddListener(OnSliderChangeRotate);
        inputFieldRotate.onValueChanged.AddListener(OnInputFieldChangeRotate);

        //scale
        sliderScale.onValueChanged.AddListener(OnSliderChangeScale);
        inputFieldScale.onValueChanged.AddListener(OnInputFieldChangeScale);

        //light range
        if (sliderLightRange != null)
        {
            // These null checks let a panel without light controls skip wiring them, while the
            // position, rotation and scale controls must always be assigned.
            sliderLightRange.onValueChanged.AddListener(OnSliderChangeLightRange);
        }

        if (inputFieldLightRange != null)
        {
            inputFieldLightRange.onValueChanged.AddListener(OnInputFieldChangeLightRange);
        }

        //spot angle
        if (sliderSpotAngle != null)
        {
            sliderSpotAngle.onValueChanged.AddListener(OnSliderChangeSpotAngle);
        }
        if (inputFieldSpotAngle != null)
        {
            inputFieldSpotAngle.onValueChanged.AddListener(OnInputFieldChangeSpotAngle);
        }

        //intensity
        if (sliderIntensity != null)
        {
            sliderIntensity.onValueChanged.AddListener(OnSliderChangeIntensity);

        }

        if (inputFieldIntensity != null)
        {
            inputFieldIntensity.onValueChanged.AddListener(OnInputFieldChangeIntensity);

        }
        #region Reset Value

        //position
        btnResetPos.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Resets the controls to (0, 3, 0). Each text write fires its field handler, which
            // also moves the object's world position on that axis.
            sliderPosX.value = 0;
            sliderPosY.value = 3;
            sliderPosZ.value = 0;
            inputFieldPosX.text = "0.00";
            inputFieldPosY.text = "3.00";
            inputFieldPosZ.text = "0.00";

            if (currSelectedObj != null)
            {
                // Sets local position, while the field handlers set world position. It reads the
                // slider after assignment, so a slider range that excludes 3 changes the height
                // used.
                currSelectedObj.transform.localPosition = Vector3.up * sliderPosY.value;
            }
        });

        //rotation
        btnResetRotate.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            sliderRotate.value = 0;
            inputFieldRotate.text = "0.00";

            if (currSelectedObj != null)
            {
                currSelectedObj.transform.localEulerAngles = Vector3.zero;
            }
        });

        //scale
        btnResetScale.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            sliderScale.value = 1;
            inputFieldScale.text = "1.00";
            if (currSelectedObj != null)
            {
                currSelectedObj.transform.localScale = Vector3.one;
            }
        });

        //light range
        if (btnResetLightRange != null)
        {
            btnResetLightRange.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                // The defaults are 5 for range, 50 for spot angle and 1 for intensity. Each reset
                // expects its slider, its field and an ObjectCtrl with a light to be present.
                sliderLightRange.value = 5;
                inputFieldLightRange.text = "5.00";
                if (currSelectedObj != null)
                {
                    currSelectedObj.GetComponent<ObjectCtrl>().spaceLight.range = 5;
                }
            });
        }
        //spot angle
        if (btnResetSpotAngle != null)
        {
            btnResetSpotAngle.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                sliderSpotAngle.value = 50;
                inputFieldSpotAngle.text = "50.00";
                if (currSelectedObj != null)
                {
                    currSelectedObj.GetComponent<ObjectCtrl>().spaceLight.spotAngle = 50;
                }
            });
        }
        //intensity
        if (btnResetIntensity != null)
        {
            btnResetIntensity.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                sliderIntensity.value = 1;
                inputFieldIntensity.text = "1.00";
                if (currSelectedObj != null)
                {
                    currSelectedObj.GetComponent<ObjectCtrl>().spaceLight.intensity = 1;
                }
            });
        }
        #endregion


        #region Delete Obj
        btnDelete.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (currSelectedObj != null)
            {
                // Unity destroys the object at the end of the frame. After that currSelectedObj
                // compares equal to null, so Update stops refreshing from it.
                Destroy(currSelectedObj);
                LocalData.isClickObject = false;
            }
        });
        #endregion
    }

    /// <summary>
    /// Call this before enabling the panel so OnEnable can refresh from the object. Call it again
    /// after each disable, because OnDisable clears the selection.
    /// </summary>
    public void SetCurrSelectedObj(GameObject obj)
    {
        currSelectedObj = obj;
    }
    private void OnEnable()
    {
        // With no selection, the controls keep whatever values they last showed.
        if (currSelectedObj == null)
            return;


        Debugger.Log("currSelectedObj======" + currSelectedObj.name);

        // The immediate refresh runs only for point and spot lights and needs an ObjectCtrl
        // component. Other object types wait for Update, which refreshes any type.
        ObjectType lightType = currSelectedObj.GetComponent<ObjectCtrl>().objectType;
        if (lightType == ObjectType.PointLight || lightType == ObjectType.SpotLight)
        {
            //3. 更新面板上的数据
            UpdateSpaceLightInfo(currSelectedObj);
        }
    }

    /// <summary>
    /// Pushes the object's state into the controls every frame while something is selected, so
    /// transform changes from any source appear in the panel.
    /// </summary>
    private void Update()
    {
        if (currSelectedObj != null)
        {
            //3. 更新面板上的数据
            UpdateSpaceLightInfo(currSelectedObj);
        }
    }

    #region position change listener

    /// <summary>
    /// Copies the slider value to the field as text; the field handler then clamps it and moves the
    /// object.
    /// </summary>
    private void OnSliderChangePosX(float value)
    {
        inputFieldPosX.text = sliderPosX.value.ToString();
    }

    private void OnInputFieldChangePosX(string str)
    {
        // A lone "-" is let through unparsed so a negative number can be typed. Otherwise the
        // SwitchPointStr result is parsed with float.Parse.
        string inputNumber = str;

        //当输入框的内容为"-"的时候，直接返回
        if (inputNumber.Contains("-") && inputNumber.Length == 1)
            return;

        //1. 处理小数点逻辑
        inputNumber = ToolMgr.Ins.SwitchPointStr(inputNumber);

        //2. 限制文本框数据大小
        float tempValue = float.Parse(inputNumber);
        // Clamping replaces the working string, not the field text. Typing 150 gives 100 for the
        // slider and the object, while the field keeps showing 150 until a refresh rewrites it.
        if (tempValue >= 100)
        {
            inputNumber = "100";
        }

        if (tempValue <= -100)
        {
            inputNumber = "-100";
        }

        //3. 滑动模块值处理
        sliderPosX.value = float.Parse(inputNumber);

        //4. 把对应的值传给当前选中的物体
        if (currSelectedObj != null)
        {
            GameObject currObject = currSelectedObj;
            // Only the world X coordinate changes; Y and Z are kept from the current transform.
            Vector3 pos = new Vector3(float.Parse(inputNumber), currObject.transform.position.y,
                currObject.transform.position.z);
            currObject.transform.position = pos;
        }
    }
    private void OnSliderChangePosY(float value)
    {
        inputFieldPosY.text = sliderPosY.value.ToString();
    }

    private void OnInputFieldChangePosY(string str)
    {
        string inputNumber = str;

        //当输入框的内容为"-"的时候，直接返回
        if (inputNumber.Contains("-") && inputNumber.Length == 1)
            return;

        //1. 处理小数点逻辑
        inputNumber = ToolMgr.Ins.SwitchPointStr(inputNumber);

        //2. 限制文本框数据大小
        float tempValue = float.Parse(inputNumber);
        if (tempValue >= 100)
        {
            inputNumber = "100";
        }

        if (tempValue <= -100)
        {
            inputNumber = "-100";
        }

        //3. 滑动模块值处理
        sliderPosY.value = float.Parse(inputNumber);

        //4. 把对应的值传给当前选中的物体
        if (currSelectedObj != null)
        {
            GameObject currObject = currSelectedObj;

            // Same flow as the X handler, changing only the world Y coordinate.
            Vector3 pos = new Vector3(currObject.transform.position.x, float.Parse(inputNumber),
                currObject.transform.position.z);
            currObject.transform.position = pos;
        }
    }
    private void OnSliderChangePosZ(float value)
    {
        inputFieldPosZ.text = sliderPosZ.value.ToString();
    }

    private void OnInputFieldChangePosZ(string str)
    {
        string inputNumber = str;

        //当输入框的内容为"-"的时候，直接返回
        if (inputNumber.Contains("-") && inputNumber.Length == 1)
            return;

        //1. 处理小数点逻辑
        inputNumber = ToolMgr.Ins.SwitchPointStr(inputNumber);

        //2. 限制文本框数据大小
        float tempValue = float.Parse(inputNumber);
        if (tempValue >= 100)
        {
            inputNumber = "100";
        }

        if (tempValue <= -100)
        {
            inputNumber = "-100";
        }

        //3. 滑动模块值处理
        sliderPosZ.value = float.Parse(inputNumber);

        //4. 把对应的值传给当前选中的物体
        if (currSelectedObj != null)
        {
            GameObject currObject = currSelectedObj;

            // Same flow again, changing only the world Z coordinate.
            Vector3 pos = new Vector3(currObject.transform.position.x,
                currObject.transform.position.y, float.Parse(inputNumber));
            currObject.transform.position = pos;
        }
    }
    #endregion


    #region rotate change listener
    private void OnSliderChangeRotate(float value)
    {
        inputFieldRotate.text = sliderRotate.value.ToString();
    }

    private void OnInputFieldChangeRotate(string str)
    {
        string inputNumber = str;

        //当输入框的内容含"-"的时候，直接替换为空字符
        if (inputNumber.Contains("-"))
        {
            // Every minus sign is removed, so -45 becomes 45 and the rotation field never produces
            // a negative angle.
            inputNumber = inputNumber.Replace("-", "");

        }

        //1. 处理小数点逻辑
        inputNumber = ToolMgr.Ins.SwitchPointStr(inputNumber);

        //2. 限制文本框数据大小
        float tempValue = float.Parse(inputNumber);
        // There is no lower check, because values start at 0 after stripping. Values of 360 or
        // more become 359.99, so 400 gives 359.99.
        if (tempValue >= 360)
        {
            inputNumber = "359.99";
        }

        //3. 滑动模块值处理
        sliderRotate.value = float.Parse(inputNumber);

        //4. 把对应的值传给当前选中的物体
        if (currSelectedObj != null)
        {
            GameObject currObject = currSelectedObj;

            // Only the local Y Euler angle is replaced; X and Z keep their current values.
            Vector3 pos = new Vector3(currObject.transform.localEulerAngles.x, float.Parse(inputNumber),
                currObject.transform.localEulerAngles.z);
            currObject.transform.localEulerAngles = pos;
        }
    }
    #endregion


    #region scale change listener

    private void OnSliderChangeScale(float value)
    {
        inputFieldScale.text = sliderScale.value.ToString();
    }

    private void OnInputFieldChangeScale(string str)
    {
        string inputNumber = str;

        //当输入框的内容含"-"的时候，直接替换为空字符
        if (inputNumber.Contains("-"))
        {
            // Minus signs are dropped, so -2 scales the object to 2.
            inputNumber = inputNumber.Replace("-", "");

        }

        //1. 处理小数点逻辑
        inputNumber = ToolMgr.Ins.SwitchPointStr(inputNumber);

        //2. 限制文本框数据大小
        float tempValue = float.Parse(inputNumber);
        // The cap is 10 and there is no lower bound, so an entry of 0 gives zero scale on every
        // axis.
        if (tempValue >= 10)
        {
            inputNumber = "10";
        }

        //3. 滑动模块值处理
        sliderScale.value = float.Parse(inputNumber);

        //4. 把对应的值传给当前选中的物体
        if (currSelectedObj != null)
        {
            GameObject currObject = currSelectedObj;

            // The same factor goes to all three axes, replacing any non-uniform scale.
            currObject.transform.localScale = Vector3.one * float.Parse(inputNumber);
        }
    }
    #endregion

    #region sphere light range change listener

    private void OnSliderChangeLightRange(float value)
    {
        inputFieldLightRange.text = sliderLightRange.value.ToString();
    }

    private void OnInputFieldChangeLightRange(string str)
    {
        string inputNumber = str;

        //当输入框的内容含"-"的时候，直接替换为空字符
        if (inputNumber.Contains("-"))
        {
            inputNumber = inputNumber.Replace("-", "");

        }

        //1. 处理小数点逻辑
        inputNumber = ToolMgr.Ins.SwitchPointStr(inputNumber);

        //2. 限制文本框数据大小
        float tempValue = float.Parse(inputNumber);
        // Range is capped at 100 and kept non-negative by the sign stripping above.
        if (tempValue >= 100)
        {
            inputNumber = "100";
        }

        //3. 滑动模块值处理
        sliderLightRange.value = float.Parse(inputNumber);

        //4. 把对应的值传给当前选中的物体
        if (currSelectedObj != null)
        {
            // Requires an ObjectCtrl on the selected object with spaceLight set.
            currSelectedObj.GetComponent<ObjectCtrl>().spaceLight.range = float.Parse(inputNumber);
        }
    }
    #endregion


    #region sphere spot angle change listener

    private void OnSliderChangeSpotAngle(float value)
    {
        inputFieldSpotAngle.text = sliderSpotAngle.value.ToString();

    }

    private void OnInputFieldChangeSpotAngle(string str)
    {
        string inputNumber = str;

        //当输入框的内容含"-"的时候，直接替换为空字符
        if (inputNumber.Contains("-"))
        {
            inputNumber = inputNumber.Replace("-", "");

        }

        // This field does its own decimal-point handling instead of SwitchPointStr. A trailing
        // point is dropped, so "12." parses as 12.
        if (inputNumber.Contains("."))
        {
            // With nothing after the point, as in "12." splitting to ["12", ""], only "12" is
            // kept. Otherwise str is used again, which is the text from before sign stripping, for
            // example "12.5".
            string[] tempStr = inputNumber.Split('.');

            if (string.IsNullOrEmpty(tempStr[1]))
            {
                inputNumber = tempStr[0];
            }
            else
            {
                inputNumber = str;
            }
        }

        // Empty text or a lone "0" is read as 1.00, so clearing the field sets the minimum angle
        // instead of parsing empty text.
        if (string.IsNullOrEmpty(inputNumber) || inputNumber.Equals("0"))
        {
            inputNumber = "1.00";
        }

        //2. 限制文本框数据大小
        float tempValue = float.Parse(inputNumber);
        // Spot angle is clamped to 1 through 179, so 0.5 becomes 1 and 200 becomes 179.
        if (tempValue <= 1)
        {
            inputNumber = "1";
        }

        if (tempValue >= 179)
        {
            inputNumber = "179";
        }
        //3. 滑动模块值处理
        sliderSpotAngle.value = float.Parse(inputNumber);

        //4. 把对应的值传给当前选中的物体
        if (currSelectedObj != null)
        {
            currSelectedObj.GetComponent<ObjectCtrl>().spaceLight.spotAngle = float.Parse(inputNumber);
        }
    }
    #endregion


    #region intensity change listener

    private void OnSliderChangeIntensity(float value)
    {
        inputFieldIntensity.text = sliderIntensity.value.ToString();
    }

    private void OnInputFieldChangeIntensity(string str)
    {
        string inputNumber = str;

        //当输入框的内容含"-"的时候，直接替换为空字符
        if (inputNumber.Contains("-"))
        {
            inputNumber = inputNumber.Replace("-", "");

        }

        //1. 处理小数点逻辑
        inputNumber = ToolMgr.Ins.SwitchPointStr(inputNumber);

        //2. 限制文本框数据大小
        float tempValue = float.Parse(inputNumber);
        // Intensity is capped at 15. Negative entries lose their sign first, so -3 becomes 3.
        if (tempValue >= 15)
        {
            inputNumber = "15";
        }

        //3. 滑动模块值处理
        sliderIntensity.value = float.Parse(inputNumber);

        //4. 把对应的值传给当前选中的物体
        if (currSelectedObj != null)
        {
            currSelectedObj.GetComponent<ObjectCtrl>().spaceLight.intensity = float.Parse(inputNumber);
        }
    }
    #endregion

    #region 更新面板数据

    /// <summary>
    /// 更新灯光参数
    /// </summary>
    /// <param name="selectObj"></param>
    public void UpdateSpaceLightInfo(GameObject selectObj)
    {
        // Reads world position, local Euler angles and local scale into the sliders, and needs an
        // ObjectCtrl on the object. When a slider value changes, its listener rewrites the field
        // text, and the field handler writes the same value back to the object.
        GameObject obj = selectObj;

        Vector3 roomPos = obj.transform.position;
        Vector3 roomRotate = obj.transform.localEulerAngles;
        Vector3 roomScale = obj.transform.localScale;

        //one)Position 
        //Slider
        sliderPosX.value = roomPos.x;
        sliderPosY.value = roomPos.y;
        sliderPosZ.value = roomPos.z;

        //Input Field
        if (!inputFieldPosX.isFocused && !inputFieldPosY.isFocused && !inputFieldPosZ.isFocused)
        {
            // The position texts are written only when none of the three position fields has
            // focus, so typing in any one of them is not overwritten.
            inputFieldPosX.text = roomPos.x.ToString();
            inputFieldPosY.text = roomPos.y.ToString();
            inputFieldPosZ.text = roomPos.z.ToString();
        }
        //two) Rotation
        if (!inputFieldRotate.isFocused)
        {
            // The Y angle comes from localEulerAngles, which Unity reports in the range 0 to 360,
            // matching the non-negative rotation input.
            sliderRotate.value = roomRotate.y;
        }

        //three) Scale
        if (!inputFieldScale.isFocused)
        {
            // Only the X axis of scale is shown, matching the uniform scale the field applies.
            sliderScale.value = roomScale.x;
        }

        //four) light
        Light lightComponent = obj.GetComponent<ObjectCtrl>().spaceLight;

        // Light values are read only when the ObjectCtrl has a Light. Each value is skipped when
        // its field is unassigned or focused, and an assigned field is taken to mean its slider is
        // assigned too.
        if (lightComponent != null)
        {
            //light range
            if (inputFieldLightRange != null && !inputFieldLightRange.isFocused)
            {
                sliderLightRange.value = lightComponent.range;
            }

            //spot angle
            if (inputFieldSpotAngle != null && !inputFieldSpotAngle.isFocused)
            {
                sliderSpotAngle.value = lightComponent.spotAngle;
            }

            //intensity
            if (inputFieldIntensity != null && !inputFieldIntensity.isFocused)
            {
                sliderIntensity.value = lightComponent.intensity;
            }
        }

        //颜色选择器参数
        SpaceLightCtrl currLight = obj.GetComponent<SpaceLightCtrl>();
        if (currLight != null)
        {
            // A zero saturation-point position counts as no stored colour: the picker falls back
            // to its start sprite and hides both markers with alpha 0.
            if (currLight.pointStaurationPos != Vector3.zero)
            {
                Debugger.Log(currLight.pointHuePos);
                Debugger.Log(currLight.pointStaurationPos);

                // When the saturation point is stored but the hue point is zero, the hue falls
                // back to red, the start sprite and a fixed hue marker position.
                if (currLight.pointHuePos != Vector3.zero)
                {
                    colorPick.Saturation.sprite = currLight.spriteStauration;
                    colorPick.Point_Hue.anchoredPosition = new Vector2(currLight.pointHuePos.x,
                        currLight.pointHuePos.y);
                    colorPick.currentHue = currLight.hueCurrColor;
                }
                else
                {
                    colorPick.currentHue = Color.red;
                    colorPick.Saturation.sprite = colorPick.spriteStartStaur;
                    colorPick.Point_Hue.anchoredPosition = new Vector3(0, -157.5f);
                }

                colorPick.Point_Stauration.anchoredPosition = new Vector2(currLight.pointStaurationPos.x,
                    currLight.pointStaurationPos.y);

                // Both markers are made fully opaque again, undoing the alpha 0 set for an object
                // without stored colour.
                colorPick.Point_Stauration.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                colorPick.Point_Hue.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
            else
            {
                colorPick.Saturation.sprite = colorPick.spriteStartStaur;
                colorPick.Point_Stauration.GetComponent<Image>().color = new Color(1, 1, 1, 0);
                colorPick.Point_Hue.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            }
        }
    }
    #endregion

    private void OnDisable()
    {
        // Clearing the selection here stops Update from touching the last object. The panel then
        // does not refresh until SetCurrSelectedObj is called again.
        currSelectedObj = null;
    }
}
