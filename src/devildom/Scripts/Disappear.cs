/*
 * Shrinks an object from a random size until it is nearly invisible, then destroys it.
 */
using System;
using UnityEngine;

namespace Devildom
{
    public class Disappear : MonoBehaviour
    {
        private void OnEnable()
        {
            transform.localScale = Vector3.one * UnityEngine.Random.Range(1.6f, 2.4f);
        }

        private void Update()
        {
            // Starting from 2.0, the object falls below 0.1 after about 0.54 s.
            transform.localScale -= Time.deltaTime * Vector3.one * 3.5f;
            if (transform.localScale.x < 0.1f)
            {
                Destroy(gameObject);
            }
        }
    }
}
