/*
 * Registers empty handlers on its confirm and cancel buttons after UIBase's own Awake setup.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UITestPop : UIBase
{
    public Button btnConfirm;
    public Button btnCancel;

    protected override void Awake()
    {
        base.Awake();
        btnConfirm.onClick.AddListener(() =>
        {
        });

        btnCancel.onClick.AddListener(() =>
        {

        });
    }
}
