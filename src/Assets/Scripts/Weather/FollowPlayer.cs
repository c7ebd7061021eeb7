/*
 * Keeps this object at the player's position, raised by DataConst.TUNING_BY_PIVOT and set to z
 * -10, at start and on every frame while the player is active.
 */
using UnityEngine;

namespace Devildom
{
    public class FollowPlayer : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            transform.position = new Vector3(GameManager.Instance.player.transform.position.x, GameManager.Instance.player.transform.position.y + DataConst.TUNING_BY_PIVOT, -10);
        }

        public void SetPosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y + DataConst.TUNING_BY_PIVOT, -10);
        }

        // Update is called once per frame
        void Update()
        {
            // In the main state the object is pinned to a fixed point. When the player is
            // inactive, it stays at its last position.
            if(GameManager.Instance.isInTheMain)
            {
                transform.position = new Vector3(568, 320, -10);
                return;
            }
            if (GameManager.Instance.player.gameObject.activeSelf)
            {
                transform.position = new Vector3(GameManager.Instance.player.transform.position.x, GameManager.Instance.player.transform.position.y + DataConst.TUNING_BY_PIVOT, -10);
            }
        }

    }
}
