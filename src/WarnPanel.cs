using MS;
using UnityEngine.UI;

/// <summary>
/// 警告提示面板：Open(message) shows the message; the close button closes it.
/// </summary>
public class WarnPanel : UIBase
{
    public Text textWarn;
    public Button btnClose;

    protected override void Awake()
    {
        base.Awake();
        if (btnClose != null)
        {
            btnClose.onClick.AddListener(Close);
        }
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        if (textWarn != null)
        {
            textWarn.text = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : string.Empty;
        }
    }
}
