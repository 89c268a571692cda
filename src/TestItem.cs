/*
 * A list item that shows its data's type as the title and writes edits from the input field back
 * into the data's value.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class TestItem : TItemBase<TestData>
{
    public Text textTitle;
    public InputField inputValue;

    protected override void Awake()
    {
        base.Awake();

        inputValue.onValueChanged.AddListener(OnValueChanged);
    }

    protected override void RefreshUI()
    {
        base.RefreshUI();

        textTitle.text = data.type.ToString();
        inputValue.text = data.value.ToString();
    }

    private void OnValueChanged(string value)
    {
        // Text that is not a valid float sets data.value to 0, because TryParse writes zero on
        // failure.
        float.TryParse(value, out data.value);
    }
}
