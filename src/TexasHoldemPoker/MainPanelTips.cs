/*
 * Shows a tip text at local y 140 and destroys its own game object five seconds after the text was
 * last set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class MainPanelTips : MonoBehaviour
    {

        [SerializeField] private Text mTips;

        private Coroutine mCoroutine;

        private void OnEnable()

        {
            transform.localPosition = new Vector3(transform.localPosition.x, 140, transform.localPosition.z);
        }

        public string Tips

        {
            set
            {
                mTips.text = value;
                // Setting a new tip cancels the pending timer, so the five seconds restart from
                // the latest text.
                if (mCoroutine != null) { StopCoroutine(mCoroutine); }

                mCoroutine = StartCoroutine(TipsClose(5F));
            }
        }

        IEnumerator TipsClose(float time)
        {
            yield return new WaitForSeconds(time);
            Object.Destroy(this.gameObject);

            yield break;
        }

    }
}
