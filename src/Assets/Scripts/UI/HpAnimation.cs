/*
 * Animates a bar's width (sizeDelta.x) toward a target, with 253 as the full width. In health mode
 * the width eases by a Lerp plus a constant step and snaps once it passes the target. In
 * experience mode, SetTargetExp stores the goal. If the new value is not larger than the current
 * width, the bar first fills to 253, drops to 0, then grows to the new value. GotoTarget jumps
 * straight to a width with no animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Devildom
{
    public class HpAnimation : MonoBehaviour
    {
        RectTransform hp;

        public bool isExp = false;
        public float target;
        float expTarget;
        bool full = false;

        void Awake()
        {
            hp = GetComponent<RectTransform>();

            // Health bars start aiming at full width, while experience bars keep their serialized
            // target.
            if (!isExp)
            {
                target = 253;
            }
        }

        public void GotoTarget(float target)
        {
            // Fetches the RectTransform here in case Awake has not run yet.
            if(hp == null)
            {
                hp = GetComponent<RectTransform>();
            }
            this.target = target;
            hp.sizeDelta = new Vector2(target,hp.sizeDelta.y);
        }

        public void SetTarget(float target)
        {
            this.target = target;
        }

        public void SetTargetExp(float target)
        {
            // Cleared so that a new wrap-around starts from its fill phase.
            full = false;
            // A larger value grows the bar directly, capped at 252.9 so target never equals 253,
            // the value Update reserves for the wrap-around.
            if(target > hp.sizeDelta.x)
            {
                if (target < 253)
                {
                    this.target = target;
                    this.expTarget = target;
                }
                else
                {
                    this.target = 252.9f;
                    this.expTarget = 252.9f;
                }
            }
            else
            {
                // For example, width 200 and new value 50 give target 253 and expTarget 50, so the
                // bar fills, empties, then grows to 50.
                this.target = 253;
                this.expTarget = target;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!isExp)
            {
                if (target < hp.sizeDelta.x)
                {
                    // The constant 100 units per second keeps the shrink from stalling near the
                    // target, and the check below snaps the width once it overshoots.
                    hp.sizeDelta = new Vector2(Mathf.Lerp(hp.sizeDelta.x, target, Time.deltaTime * 10) - Time.deltaTime * 100, hp.sizeDelta.y);
                    if (target >= hp.sizeDelta.x)
                    {
                        hp.sizeDelta = new Vector2(target, hp.sizeDelta.y);
                    }
                }
                else
                {
                    hp.sizeDelta = new Vector2(Mathf.Lerp(hp.sizeDelta.x, target, Time.deltaTime * 10) + Time.deltaTime * 100, hp.sizeDelta.y);
                    if (target <= hp.sizeDelta.x)
                    {
                        hp.sizeDelta = new Vector2(target, hp.sizeDelta.y);
                    }
                }
            }
            else
            {
                // Uses an exact float comparison, which holds because every branch below snaps the
                // width to its goal.
                if (expTarget != hp.sizeDelta.x)
                {
                    if (target != 253)
                    {
                        hp.sizeDelta = new Vector2(Mathf.Lerp(hp.sizeDelta.x, target, Time.deltaTime * 10) + Time.deltaTime * 10, hp.sizeDelta.y);
                        if (target <= hp.sizeDelta.x)
                        {
                            hp.sizeDelta = new Vector2(target, hp.sizeDelta.y);
                        }
                    }
                    else
                    {
                        if (full)
                        {
                            hp.sizeDelta = new Vector2(Mathf.Lerp(hp.sizeDelta.x, expTarget, Time.deltaTime * 10) + Time.deltaTime * 10, hp.sizeDelta.y);
                            if (expTarget <= hp.sizeDelta.x)
                            {
                                hp.sizeDelta = new Vector2(expTarget, hp.sizeDelta.y);
                            }
                        }
                        else
                        {
                            hp.sizeDelta = new Vector2(Mathf.Lerp(hp.sizeDelta.x, target, Time.deltaTime * 10) + Time.deltaTime * 10, hp.sizeDelta.y);
                            if (target <= hp.sizeDelta.x)
                            {
                                // Reaching full width resets the bar to empty and sets full, so
                                // the following frames grow it toward expTarget.
                                hp.sizeDelta = new Vector2(0, hp.sizeDelta.y);
                                full = true;
                            }
                        }
                        
                    }
                }
            }
        }
    }
}
