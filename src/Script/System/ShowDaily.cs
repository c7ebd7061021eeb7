/*
 * Pops a daily reward in. It scales from 0 up to 1.3 times its size over 1 s, then settles to its
 * size over 0.5 s. A plain reward adds the daily diamonds at the peak. In egg mode the size is 1.5
 * and the egg animation is held until the settle finishes, then plays once and hides the object.
 */
using UnityEngine;
using DG.Tweening;

namespace Devildom
{
    public class ShowDaily : MonoBehaviour
    {
        private void OnEnable()
        {
            if (egg)
            {
                size = 1.5f;
                GetComponent<ImageAnimation>().ToEgg();
                GetComponent<ImageAnimation>().enabled = false;
            }
            GetComponent<RectTransform>().localScale = Vector2.zero;
            GetComponent<RectTransform>().DOScale(1.3f * size, 1f).OnComplete(() =>
                {
                    if (!pet && !egg)
                    {
                        GameManager.Instance.savedata.SetDiomend(GameManager.Instance.savedata.diomend + DataConst.Daily_Diamond);
                    }
                    GetComponent<RectTransform>().DOScale(1 * size, 0.5f).OnComplete(() =>
                         {
                             if (egg)
                             {
                                 GetComponent<ImageAnimation>().enabled = true;
                             }
                         });
                });
        }
        public bool pet;
        public bool egg;
        /// <summary>
        /// Base scale for the tweens. Egg mode raises it to 1.5 and nothing here sets it back.
        /// </summary>
        float size = 1f;
    }
}
