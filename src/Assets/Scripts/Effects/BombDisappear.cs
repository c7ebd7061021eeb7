/*
 * Destroys its game object once 20 physics steps have passed, counting one per FixedUpdate call.
 */
using UnityEngine;

namespace Devildom
{
    public class BombDisappear : MonoBehaviour
    {
        int timer = 0;

        void FixedUpdate()
        {
            timer++;

            if (timer >= 20)
            {
                Destroy(gameObject);
            }
        }

    }
}
