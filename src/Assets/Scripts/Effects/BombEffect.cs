/*
 * Plays a sprite animation on a UI Image once each time the object is enabled, then hides the
 * object again. Awake hides the object at start, so the animation runs only when other code
 * activates it. Each sprite stays on screen for 5 physics steps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Devildom
{
    public class BombEffect : MonoBehaviour
    {
        public Sprite[] sprites;
        Image image;
        int index = 0;
        int timer = 300;

        void Awake()
        {
            image = GetComponent<Image>();
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // Resetting on every enable makes a replay start from the first sprite.
            timer = 5;
            index = 0;
            image.sprite = sprites[index];
            image.SetNativeSize();
        }

        void FixedUpdate()
        {
            timer--;
            if (timer <= 0)
            {
                index++;
                timer = 5;
                // With 3 sprites, index reaches 3 after the third sprite's 5 steps, and the object
                // deactivates.
                if (index == sprites.Length)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    image.sprite = sprites[index];
                    image.SetNativeSize();
                }

            }
        }
    }
}
