/*
 * Pops a coin effect. After a delay it plays the coin sound, scales up from zero, and bounces up
 * 24 units and back. Bomb starts it. SetScale lowers the final size and must be called before the
 * pop plays.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 爆钱特效
/// </summary>
namespace Devildom
{
    public class BombMoney : MonoBehaviour
    {
        float time;
        float Scale = 2;

        public void Bomb(float time)
        {
            transform.localScale = Vector2.zero;

            // A zero argument keeps the stored delay. On the first call that delay is still zero,
            // so Show picks a random one, and later zero calls reuse it.
            if (time != 0)
            {
                this.time = time;
            }
            StartCoroutine(Show());
        }

        public void SetScale()
        {
            Scale = 0.6f;
        }

        IEnumerator Show()
        {
            if (time == 0)
            {
                time = Random.Range(0f, 2.3f);
            }
            yield return new WaitForSeconds(time);
            AudioManager.Instance.PlayEffectMusic("coin");
            transform.DOScale(Scale, 0.2f);
            transform.DOLocalMove(transform.localPosition + Vector3.up * 24, 0.2f).OnComplete(() =>
            {
                // Runs after the rise finishes, so localPosition is already raised here and the
                // fall returns the object to its start.
                transform.DOLocalMove(transform.localPosition - Vector3.up * 24, 0.2f);
            });
        }
    }
}
