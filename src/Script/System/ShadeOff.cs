/*
 * Shows the group fully opaque on enable, waits 2.5 s, fades a CanvasGroup to 0 over 2 s, then
 * deactivates the object.
 */
using UnityEngine;
using DG.Tweening;
namespace Devildom
{
    public class ShadeOff : MonoBehaviour
    {
        private void OnEnable()
        {
            GetComponent<CanvasGroup>().alpha = 1;
            Invoke("Disappear", 2.5f);
        }
        void Disappear()
        {
            GetComponentInChildren<CanvasGroup>().DOFade(0, 2).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
