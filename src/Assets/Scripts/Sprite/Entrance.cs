/*
 * Stores an entrance's kind and grid position and sets its draw order from the row. When hidden,
 * it stops the animation and clears the sprite.
 */
using UnityEngine;

namespace Devildom
{
    public class Entrance : MapItemFather
    {
        public EntranceType entranceType;

        public void Init(EntranceType entranceType, Vector2 pos, bool isShow=true)
        {
            this.pos = pos;
            this.entranceType = entranceType;

            GetComponent<SpriteRenderer>().sortingOrder = 500 - (int)pos.y * 10 + 1;
            if (!isShow)
            {
                GetComponent<Animator>().enabled = false;
                GetComponent<SpriteRenderer>().sprite = null;
            }
        }
    }
}
