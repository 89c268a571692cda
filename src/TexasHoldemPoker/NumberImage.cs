/*
 * Tags an image with its digit role and shows or hides it by sprite: a null sprite deactivates the
 * object, and any other sprite activates it and is assigned to its Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class NumberImage : MonoBehaviour
    {

        [SerializeField] private NumberAction mNumberAction;


        public NumberAction NumberAction
        {
            get
            {
                return mNumberAction;
            }
        }


        public Sprite Sprite
        {
            set
            {
                if (value is null)
                {
                    this.gameObject.SetActive(false);
                   return;
                }

                this.gameObject.SetActive(true);
                this.GetComponent<Image>().sprite = value;
            }
        }
    }
}
