/*
 * Shows a yellow blind-amount label on a world-space canvas and turns that canvas to face the
 * camera each time the object is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class BotChipRect : MonoBehaviour
    {

        /// <summary>
        /// 盲注的文本
        /// </summary>
        [SerializeField] private TextMeshProUGUI mBotNumberTextMesh;

        /// <summary>
        /// 画布
        /// </summary>
        [SerializeField] private Canvas infoCanvas;

        private void OnEnable()

        {
            // The rotation copies the camera's forward and up axes, so the canvas plane stays
            // parallel to the view instead of pointing at the camera position.
            CameraDirection(CameraControl.instance.GetComponent<Camera>());
            this.infoCanvas.sortingOrder = 5;
        }

        public void BotChip(int _bot)

        {
            mBotNumberTextMesh.color = Color.yellow;
            mBotNumberTextMesh.text = _bot.ToString();
            mBotNumberTextMesh.gameObject.SetActive(true);
        }

        public void CameraDirection(Camera _camera)

        {
            infoCanvas.transform.rotation = Quaternion.LookRotation(_camera.transform.forward, _camera.transform.up);
        }
    }
}
