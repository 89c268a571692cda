/*
 * Toggles a help panel with two images. Clicking showImage plays a click sound, shows helpInfo and
 * hides showImage; clicking disImage plays a close sound, hides helpInfo and shows showImage
 * again. Both clicks go to one handler, which tells the images apart by the GameObject passed in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace MS.Sample
{
    public class DoHelp : MonoBehaviour
    {
        public TMP_Text infoText;
        public Image showImage;
        public Image disImage;

        public GameObject helpInfo;

        void Awake()
        {
            UGUIEventListener.Get(showImage.gameObject).onClick = OnClick;
            UGUIEventListener.Get(disImage.gameObject).onClick = OnClick;
        }

        void OnClick(GameObject obj)
        {

            if (obj == showImage.gameObject)
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                helpInfo.SetActive(true);
                // Disabling the Image component stops drawing the open button while the panel is
                // shown.
                showImage.enabled = false;
            }
            else if (obj == disImage.gameObject)
            {
                AudioMgr.Ins.PlayClickAudio("Close");
                helpInfo.SetActive(false);
                showImage.enabled = true;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
