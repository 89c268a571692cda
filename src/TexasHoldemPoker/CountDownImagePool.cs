/*
 * Displays a two-digit countdown through its number images and hides itself when the count reaches
 * zero; mPutOver latches that end state until OpenPutDown clears it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class CountDownImagePool : MonoBehaviour
    {

        [SerializeField] private List<NumberImage> mNumberImageList;

        private bool mPutOver;

        public bool OpenPutDown()
        {
           // Clears the latch and returns the assigned value, which is always false.
           return mPutOver = false;
        }

        public void ShowNumberImage(int _decade, int _units)
        {
            // Both digits zero end the countdown and set the latch, so later calls only hide the
            // object.
            if (_decade == 0 && _units == 0)
            {
                mPutOver = true;
                this.gameObject.SetActive(false);
                return;
            }
            
            if (!mPutOver)
            {
                // Each image takes the digit for its role; for 1 and 5 the decade image gets digit
                // 1's sprite and the units image gets 5's.
                for (int i = 0; i < mNumberImageList.Count; i++)

                {
                    switch (mNumberImageList[i].NumberAction)

                    {
                        case NumberAction.Decade:
                            mNumberImageList[i].Sprite = GameObjectConfig.GetNumberSprite(_decade);
                            break;
                        case NumberAction.Units:
                            mNumberImageList[i].Sprite = GameObjectConfig.GetNumberSprite(_units);
                            break;
                        default: break;
                    }
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
            
            

        }


    }

}
