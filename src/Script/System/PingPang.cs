/*
 * Makes a Text pulse. It fades alpha to 0.1 over 1 s, back to 1 over 0.8 s, and repeats while the
 * object stays active in the hierarchy, starting from opaque white on each enable.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Devildom
{
    public class PingPang : MonoBehaviour
    {
        Text text;

        private void OnEnable()
        {
            text = GetComponent<Text>();
            GetComponent<Text>().color = Color.white;
            Ping();
        }

        void Ping()
        {
            text.DOFade(0.1f, 1f).OnComplete(() =>
                {
                    if (gameObject.activeInHierarchy)
                    {
                        Pang();
                    }
                });
        }

        void Pang()
        {
            text.DOFade(1f, 0.8f).OnComplete(() =>
                {
                    if (gameObject.activeInHierarchy)
                    {
                        Ping();
                    }
                });
        }
    }
}
