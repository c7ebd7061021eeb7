/*
 * A countdown bomb on the map grid. SetBomb must run first, as it stores the cell, loads both
 * prefabs and creates the floating "3" label. Each unpaused FixedUpdate step then advances Timer,
 * changes sprite and label, and keeps the label over the cell. At step 120, StartBomb spawns the
 * blast and clears the cell in MapManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Devildom
{
    public class Bomb : MapItemFather
    {
        /// <summary>
        /// Counts unpaused FixedUpdate steps since the bomb was placed: the label changes every 40
        /// steps and the bomb goes off at 120.
        /// </summary>
        private int Timer;
        private GameObject bombEffectPrefab;
        private GameObject bombText;
        public Text text;
        public Sprite[] sprites;

        public void SetBomb(Vector2 pos)
        {
            this.pos = pos;
            bombEffectPrefab = Resources.Load<GameObject>("devildom/Prefabs/bombEffect");
            bombText = Resources.Load<GameObject>("devildom/Prefabs/UI/damage");
            // The label lives under the Notice object rather than under the bomb, so StartBomb has
            // to destroy it itself.
            text = Instantiate(bombText).GetComponent<Text>();
            text.transform.SetParent(GameObject.Find("Notice").transform);
            text.text = "3";
            AudioManager.Instance.PlayEffectMusic("timeover", 0f, 1f);
        }

        public void StartBomb()
        {
            MapManager.Instance.BombEffect(pos);
            AudioManager.Instance.PlayEffectMusic("baozha", 0f, 1f);
            GameObject Effect = Instantiate(bombEffectPrefab, transform);
            Effect.transform.localPosition = new Vector2(-4, 12);
            // Reparenting keeps the world position set just above and moves the effect off the
            // bomb, so destroying the bomb does not also destroy the effect.
            Effect.transform.SetParent(MapManager.Instance.obticalstrans);
            Effect.transform.localScale = new Vector3(360f, 400f, 0f);
            MapManager.Instance.enemyWall[(int)pos.x, (int)pos.y] = false;
            MapManager.Instance.inititemlist.Remove(this);
            Destroy(text.gameObject);
            Destroy(gameObject);
        }

        private void FixedUpdate()
        {
            if (GameManager.Instance.ispause) return;
            Timer++;
            if (Timer == 40)
            {
                text.text = "2";
                AudioManager.Instance.PlayEffectMusic("timeover", 0f, 1f);
                GetComponent<SpriteRenderer>().sprite = sprites[0];
            }
            else if (Timer == 80)
            {
                text.text = "1";
                AudioManager.Instance.PlayEffectMusic("timeover", 0f, 1f);
                GetComponent<SpriteRenderer>().sprite = sprites[2];
            }
            else if (Timer == 60)
            {
                GetComponent<SpriteRenderer>().sprite = sprites[1];
            }
            else if (Timer == 100)
            {
                GetComponent<SpriteRenderer>().sprite = sprites[3];
            }
            else if (Timer >= 120)
            {
                StartBomb();
            }
            if (text != null)
            {
                // The cell is mapped to world space at 48 units per cell, offset so the label sits
                // above the bomb.
                text.transform.position = UIControl.GetInstance().WorldToUIPoint(new Vector2(pos.x * 48f - 8, pos.y * 48f + 50));
            }
            // Pulse over each 40-step cycle: it grows in steps 1–14, so step 50 gives 50 % 40 = 10
            // and a scale of 2.0, then it shrinks in steps 21–34, so step 101 gives 1.5 − 1/15 ≈
            // 1.43.
            if (Timer > 0 && Timer < 15 || (Timer > 40 && Timer < 55) || (Timer > 80 && Timer < 95))
            {
                text.transform.localScale = Vector2.one * (1f + (Timer % 40) / 10f);
            }
            if (Timer > 20 && Timer < 35 || (Timer > 60 && Timer < 75) || (Timer > 100 && Timer < 115))
            {
                text.transform.localScale = Vector2.one * (1.5f - (Timer % 40 - 20) / 15f);
            }
        }
    }
}
