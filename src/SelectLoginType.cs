/*
 * Awake wires each button once, and every button plays the click sound and records its choice in
 * ConstDef.loginType before acting. Whenever the window is enabled, it writes its own type name
 * into PlayerPrefs under LocalData.childLoginWinName.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择登录方式：平台账号、Google 或游客。Platform and visitor open the sibling PlatformLogin
/// window (which logs a visitor in with its guest id); Google starts the Google sign-in.
/// </summary>
public class SelectLoginType : MonoBehaviour
{
    public Button btnPlatformLogin;
    public Button btnGoogleLogin;
    public Button btnVisitor;
    public MSGoogleLogin googleLogin;

    private void Awake()
    {
        btnPlatformLogin.onClick.AddListener(() => OpenPlatformLogin(LoginType.PlatformLogin));
        btnVisitor.onClick.AddListener(() => OpenPlatformLogin(LoginType.Visitor));
        btnGoogleLogin.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            ConstDef.loginType = LoginType.GoogleLogin;
            if (googleLogin != null)
            {
                googleLogin.OnSignIn();
            }
        });
    }

    private void OnEnable()
    {
        PlayerPrefs.SetString(LocalData.childLoginWinName, nameof(SelectLoginType));
    }

    private void OpenPlatformLogin(LoginType loginType)
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        ConstDef.loginType = loginType;
        // Looks for a child of the parent named after the PlatformLogin type. If none exists,
        // nothing is shown and this window stays open, although loginType has already been
        // changed.
        Transform platformLogin = transform.parent.Find(nameof(PlatformLogin));
        if (platformLogin != null)
        {
            platformLogin.gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
