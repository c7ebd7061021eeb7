/*
 * On each enable, slides the UI element from y -50 up to -5 over 1.2 seconds, then hides it after
 * 2 seconds.
 */
using UnityEngine;
using DG.Tweening;

namespace Devildom
{
    public class Die : MonoBehaviour
    {
        // Use this for initialization
        void OnEnable()
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, -50);
            GetComponent<RectTransform>().DOLocalMoveY(-5, 1.2f);
            // Cancels any pending Invoke on this component, so only the new 2-second hide remains.
            CancelInvoke();
            Invoke("Disappear", 2);
        }

        void Disappear()
        {
            gameObject.SetActive(false);
        }

    }
}
