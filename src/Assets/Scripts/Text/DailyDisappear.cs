/*
 * Hides its object 2.5 seconds after each enable, unless dontAutoDisappear is set.
 */
using UnityEngine;

namespace Devildom
{
    public class DailyDisappear : MonoBehaviour
    {
        public bool dontAutoDisappear = false;

        // Use this for initialization
        void OnEnable()
        {
            if (!dontAutoDisappear)
            {
                // Invoke finds the method by its name, so renaming Disappear stops the hide
                // without an error.
                Invoke("Disappear", 2.5f);
            }
        }

        void Disappear()
        {
            gameObject.SetActive(false);
        }

    }
}
