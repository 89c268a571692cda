/*
 * Shows the player's grade, grade name and experience progress in a compact view and in a detail
 * window that fades in and out. UpdateGradeInfo fills both views from the same values, and
 * PlayGradeInfoWinAnim shows or hides the window.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerGrade : MonoBehaviour
{
    public Image imgGradeIcon;
    public Text txtGradeName;
    public Image imgEXPProgress;

    public Image imgGradeIcon_Win;
    public Text txtGradeName_Win;
    public Image imgEXPProgress_Win;
    public Image imgNextGradeIcon_Win;

    public GameObject gradeInfoWinObj;

    private CanvasGroup canvasGroup;
    private Tween tweenAlpha;

    private float animTime = 0.2f;

    private float currGradeValue;
    private float currGradeMaxValue;

    void Awake()
    {
        // gradeInfoWinObj needs a CanvasGroup, because its alpha drives the fades.
        canvasGroup = gradeInfoWinObj.GetComponent<CanvasGroup>();
    }

    public void UpdateGradeInfo(Sprite currGradeSprite, string currGradeName, float currGradeValue, float currGradeMaxValue, Sprite nextGradeSprite)
    {
        imgGradeIcon.sprite = currGradeSprite;
        txtGradeName.text = currGradeName;
        this.currGradeValue = currGradeValue;
        this.currGradeMaxValue = currGradeMaxValue;
        // fillAmount is value divided by max, so 30 of 120 gives 0.25. A max of 0 divides a float
        // by zero and gives Infinity or NaN.
        imgEXPProgress.fillAmount = this.currGradeValue / this.currGradeMaxValue;

        imgGradeIcon_Win.sprite = currGradeSprite;
        txtGradeName_Win.text = currGradeName;
        imgEXPProgress_Win.fillAmount = this.currGradeValue / this.currGradeMaxValue;
        imgNextGradeIcon_Win.sprite = nextGradeSprite;
    }

    public void PlayGradeInfoWinAnim(bool isShow)
    {
        // Killing the running fade lets a show interrupt a hide before that hide's OnComplete
        // deactivates the window.
        if (tweenAlpha != null)
        {
            tweenAlpha.Kill();
        }

        if (isShow)
        {
            if (!gradeInfoWinObj.activeSelf)
            {
                gradeInfoWinObj.SetActive(true);
            }
            // The fade starts from the current alpha, so after a hide it rises from 0.
            tweenAlpha = canvasGroup.DOFade(1f, animTime);
        }
        else
        {
            tweenAlpha = canvasGroup.DOFade(0f, animTime).OnComplete(() => {
                gradeInfoWinObj.SetActive(false);
            });
        }
    }
}
