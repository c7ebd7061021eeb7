/*
 * Forwards an attack to GameManager by calling EnemyBeAttack.
 */
using UnityEngine;

namespace Devildom
{
    public class Bullet : MonoBehaviour
    {
        void attack()
        {
            GameManager.Instance.EnemyBeAttack();
        }
    }
}
