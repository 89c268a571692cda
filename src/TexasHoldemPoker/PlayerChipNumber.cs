/*
 * Keeps a world-space label of a player's bet amount turned toward the main camera and sets its
 * text. OnEnable resets the label to 0 and places its canvas at sorting order 3, below the name
 * canvas in PlayerInit, which uses order 4.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class PlayerChipNumber : MonoBehaviour
    {
        // 玩家下注数值
        [SerializeField] private TextMeshProUGUI mPlayerChipNumberText;

        // 控制摄像机方向
        [SerializeField] private Canvas infoCanvas;

        private void OnEnable()
        {
            CameraDirection(CameraControl.instance.GetComponent<Camera>());
            infoCanvas.sortingOrder = 3;
            mPlayerChipNumberText.text = 0.ToString();
            // The tiny size suits the canvas's world-space scale.
            mPlayerChipNumberText.fontSize = 0.03f;
        }

        public void PlayerChipNumberText(int _chipNumber, bool _bool)
        {
            // A false flag hides the text but still writes the number and colour, so the label is
            // ready when it is shown again.
            mPlayerChipNumberText.gameObject.SetActive(_bool);
            mPlayerChipNumberText.text = _chipNumber.ToString();
            mPlayerChipNumberText.color = Color.green;
        }

        /// <summary>
        /// 方向控制
        /// </summary>
        public void CameraDirection(Camera _camera)
        {
            // The canvas copies the camera's forward and up axes rather than pointing at the
            // camera's position, so every label is parallel to the screen.
            infoCanvas.transform.rotation = Quaternion.LookRotation(_camera.transform.forward, _camera.transform.up);
        }
    }
}
