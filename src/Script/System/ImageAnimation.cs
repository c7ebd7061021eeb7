/*
 * Runs a frame-by-frame sprite animation on a UI Image for one character, pet, enemy or boss. One
 * of the Change*Sprite methods, SuperMan or ToEgg points the shared sprites list at a set of
 * frames and resizes the RectTransform from the native sprite size. Update then steps index
 * through that list on a timer. Die sets dieFlag, which freezes Update, and shows a single death
 * sprite loaded from Resources. Die reuses the boss scale table that only ChangeEnemySprite fills,
 * so for boss indices ChangeEnemySprite must have run first. In egg mode the frames play once and
 * then the object hides itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

namespace Devildom
{
    public class ImageAnimation : MonoBehaviour
    {
        /// <summary>
        /// Position of the shown frame in sprites. OnEnable and ChangePetSprite reset it, and
        /// Update advances and wraps it.
        /// </summary>
        int index;
        /// <summary>
        /// 是否是玩家的
        /// </summary>
        public bool player;
        /// <summary>
        /// 死完了就不要变了
        /// </summary>
        public bool dieFlag;
        /// <summary>
        /// Scale values read from each boss prefab's Enemy component. It is filled only by
        /// ChangeEnemySprite and is also read by Die for high enemy indices.
        /// </summary>
        private float[] size;

        /// <summary>
        /// When true, each frame lasts a random 0.06–0.1 seconds instead of changeTimer.
        /// </summary>
        public bool unScale;

        /// <summary>
        /// Set by ToEgg and never cleared here. While true, Update deactivates the object when the
        /// frame index wraps back to 0.
        /// </summary>
        bool isEgg;

        /// <summary>
        /// The frame list being played. The setters assign one of the lists below to it by
        /// reference rather than copying it.
        /// </summary>
        public List<Sprite> sprites = new List<Sprite>();

        #region 角色
        /// <summary>
        /// Frame sets picked by ChangeCharacterSprite. Their numbers do not all match the character
        /// index passed in.
        /// </summary>
        public List<Sprite> character1;
        public List<Sprite> character2;
        public List<Sprite> character3;
        public List<Sprite> character4;
        public List<Sprite> character5;
        public List<Sprite> character6;
        public List<Sprite> character7;
        public List<Sprite> character8;
        #endregion
        #region 敌人
        /// <summary>
        /// Frame sets picked by ChangeEnemySprite, where enemyN is used for index N.
        /// </summary>
        public List<Sprite> enemy1;
        public List<Sprite> enemy2;
        public List<Sprite> enemy3;
        public List<Sprite> enemy4;
        public List<Sprite> enemy5;
        public List<Sprite> enemy6;
        public List<Sprite> enemy7;
        public List<Sprite> enemy8;
        public List<Sprite> enemy9;
        public List<Sprite> enemy10;
        public List<Sprite> enemy11;
        public List<Sprite> enemy12;
        public List<Sprite> enemy13;
        public List<Sprite> enemy14;
        public List<Sprite> enemy15;
        public List<Sprite> enemy16;
        public List<Sprite> enemy17;
        public List<Sprite> enemy18;
        public List<Sprite> enemy19;
        public List<Sprite> enemy20;
        public List<Sprite> enemy21;
        public List<Sprite> enemy22;
        public List<Sprite> enemy23;
        public List<Sprite> enemy24;
        public List<Sprite> enemy25;
        public List<Sprite> enemy26;
        public List<Sprite> enemy27;
        public List<Sprite> enemy28;
        #endregion
        #region 宠物
        /// <summary>
        /// Frame sets picked by ChangePetSprite by pet number. egg is played once by ToEgg.
        /// </summary>
        public List<Sprite> pet1;
        public List<Sprite> pet2;
        public List<Sprite> pet3;
        public List<Sprite> pet4;
        public List<Sprite> pet5;
        public List<Sprite> pet6;
        public List<Sprite> pet7;
        public List<Sprite> pet8;
        public List<Sprite> pet9;
        public List<Sprite> pet10;
        public List<Sprite> pet11;
        public List<Sprite> pet12;
        public List<Sprite> pet13;
        public List<Sprite> pet14;
        public List<Sprite> egg;
        #endregion
        /// <summary>
        /// Frames shown by SuperMan.
        /// </summary>
        public List<Sprite> superMan;

        /// <summary>
        /// Countdown to the next frame change. It starts at 0.06 s, so the first change comes
        /// before the default 0.3 s changeTimer would allow.
        /// </summary>
        float timer = 0.06f;

        /// <summary>
        /// Multiplier applied after dividing the native size by 24. ChangePetSprite overwrites it,
        /// so a later SuperMan or ChangeCharacterSprite call uses the value the last pet left
        /// behind.
        /// </summary>
        public float imageSize = 1f;

        /// <summary>
        /// Seconds per frame when unScale is false. ToEgg lowers it to 0.06.
        /// </summary>
        public float changeTimer = 0.3f;

        private void OnEnable()
        {
            // Each activation restarts from the first frame of whatever list is already set.
            index = 0;
        }

        /// <summary>
        /// Stops the animation and swaps in a one-frame death sprite taken from a prefab's Image.
        /// Player deaths keep the current size. Enemy deaths are resized with thresholds one lower
        /// than ChangeEnemySprite's.
        /// </summary>
        public void Die(bool isPlayer, int index)
        {
            dieFlag = true;
            if (isPlayer)
            {
                // The index is shifted by one and zero-prefixed, so index 2 loads "PlayerDie/03".
                GetComponent<Image>().sprite = Resources.Load<GameObject>("devildom/Prefabs/PlayerDie/0" + (index + 1)).GetComponent<Image>().sprite;
            }
            else
            {
                GetComponent<Image>().sprite = Resources.Load<GameObject>("devildom/Prefabs/Die/enemy" + index).GetComponent<Image>().sprite;
                // The native pixel size is restored first because each branch below divides it
                // into display size.
                GetComponent<Image>().SetNativeSize();
                // Index 27 gets the same ×3/60 sizing as enemy 28 in ChangeEnemySprite. Index 18
                // reads size[0], as enemy 19 does there. This branch needs size already filled.
                if (index != 27)
                {
                    if (index > 17)
                    {
                        // For example, a 120-pixel sprite with a boss scale of 2 becomes 120 / 60
                        // × 2 = 4.
                        GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 60 * size[index - 18];
                    }
                    else
                    {
                        // For example, a 120-pixel sprite becomes 4.
                        GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 30;
                    }

                }
                else
                {
                    GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 60f * 3f;
                }
            }
        }

        /// <summary>
        /// Plays the egg frames at 0.06 s each. Because isEgg is set, Update hides the object once
        /// the last frame has been shown.
        /// </summary>
        public void ToEgg()
        {
            isEgg = true;
            changeTimer = 0.06f;
            sprites = egg;
            GetComponent<Image>().sprite = egg[0];
        }

        /// <summary>
        /// Clears dieFlag so the superMan frames animate, and sizes the image like a character.
        /// </summary>
        public void SuperMan()
        {
            dieFlag = false;
            sprites = superMan;
            GetComponent<Image>().sprite = sprites[0];
            GetComponent<Image>().SetNativeSize();
            // For example, a 96-pixel native size with imageSize 1 gives 96 / 24 = 4.
            GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 24 * imageSize;
        }

        /// <summary>
        /// Selects a character frame set and resets the image to its first frame at 1/24 of the
        /// native size. Indices 3, 5 and 7 map to character7, character3 and character5. Any number
        /// outside 1–8 keeps the previous list.
        /// </summary>
        public void ChangeCharacterSprite(int characterIndex)
        {
            dieFlag = false;
            switch (characterIndex)
            {
                case 1:
                    sprites = character1;
                    break;
                case 2:
                    sprites = character2;
                    break;
                case 5:
                    sprites = character3;
                    break;
                case 4:
                    sprites = character4;
                    break;
                case 7:
                    sprites = character5;
                    break;
                case 6:
                    sprites = character6;
                    break;
                case 3:
                    sprites = character7;
                    break;
                case 8:
                    sprites = character8;
                    break;
            }
            // Requires the chosen list to hold at least one sprite.
            GetComponent<Image>().sprite = sprites[0];
            GetComponent<Image>().SetNativeSize();
            GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 24 * imageSize;
        }

        /// <summary>
        /// Selects a pet frame set and sizes it at 1/24 of the native size, with pet 9 shrunk to
        /// 0.85 of that. With isRandom set, it starts on a random frame so that several pets do not
        /// animate in step.
        /// </summary>
        public void ChangePetSprite(int petIndex, bool isRandom = false)
        {
            imageSize = 1;
            dieFlag = false;
            switch (petIndex)
            {
                case 1:
                    sprites = pet1;
                    break;
                case 2:
                    sprites = pet2;
                    break;
                case 3:
                    sprites = pet3;
                    break;
                case 4:
                    sprites = pet4;
                    break;
                case 5:
                    sprites = pet5;
                    break;
                case 6:
                    sprites = pet6;
                    break;
                case 7:
                    sprites = pet7;
                    break;
                case 8:
                    sprites = pet8;
                    break;
                case 9:
                    sprites = pet9;
                    imageSize = 0.85f;
                    break;
                case 10:
                    sprites = pet10;
                    break;
                case 11:
                    sprites = pet11;
                    break;
                case 12:
                    sprites = pet12;
                    break;
                case 13:
                    sprites = pet13;
                    break;
                case 14:
                    sprites = pet14;
                    break;
            }
            index = 0;
            if (isRandom)
            {
                // The integer overload excludes the upper bound, so the start is frame 0–3. The
                // list therefore needs at least four sprites.
                index = UnityEngine.Random.Range(0, 4);
            }
            GetComponent<Image>().sprite = sprites[index];
            GetComponent<Image>().SetNativeSize();
            GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 24 * imageSize;
        }

        /// <summary>
        /// Selects an enemy frame set, reloads the boss scale table and sizes the image. It leaves
        /// dieFlag and index as they are.
        /// </summary>
        public void ChangeEnemySprite(int enemyIndex)
        {
            switch (enemyIndex)
            {
                case 1:
                    sprites = enemy1;
                    break;
                case 2:
                    sprites = enemy2;
                    break;
                case 3:
                    sprites = enemy3;
                    break;
                case 4:
                    sprites = enemy4;
                    break;
                case 5:
                    sprites = enemy5;
                    break;
                case 6:
                    sprites = enemy6;
                    break;
                case 7:
                    sprites = enemy7;
                    break;
                case 8:
                    sprites = enemy8;
                    break;
                case 9:
                    sprites = enemy9;
                    break;
                case 10:
                    sprites = enemy10;
                    break;
                case 11:
                    sprites = enemy11;
                    break;
                case 12:
                    sprites = enemy12;
                    break;
                case 13:
                    sprites = enemy13;
                    break;
                case 14:
                    sprites = enemy14;
                    break;
                case 15:
                    sprites = enemy15;
                    break;
                case 16:
                    sprites = enemy16;
                    break;
                case 17:
                    sprites = enemy17;
                    break;
                case 18:
                    sprites = enemy18;
                    break;
                case 19:
                    sprites = enemy19;
                    break;
                case 20:
                    sprites = enemy20;
                    break;
                case 21:
                    sprites = enemy21;
                    break;
                case 22:
                    sprites = enemy22;
                    break;
                case 23:
                    sprites = enemy23;
                    break;
                case 24:
                    sprites = enemy24;
                    break;
                case 25:
                    sprites = enemy25;
                    break;
                case 26:
                    sprites = enemy26;
                    break;
                case 27:
                    sprites = enemy27;
                    break;
                case 28:
                    sprites = enemy28;
                    break;
            }
            // The array is allocated once, with one slot per boss, and reused afterwards.
            if (size == null)
            {
                size = new float[DataConst.Boss_Num];
            }
            // Every call reloads all boss prefabs and copies the scale from the Enemy component
            // found in each.
            for (int i = 0; i < size.Length; i++)
            {
                size[i] = Resources.Load<GameObject>("devildom/Prefabs/boss/boss" + (i + 1)).GetComponentInChildren<Enemy>().scale;
            }
            GetComponent<Image>().sprite = sprites[0];
            GetComponent<Image>().SetNativeSize();
            // Enemy 28 is scaled to 3/60 of the native size. Enemies 19 and up use their boss
            // scale over 60, starting at size[0] for enemy 19. All others are divided by 30.
            if (enemyIndex == 28)
            {
                GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 60 * 3;
            }
            else if (enemyIndex > 18)
            {
                // For example, enemy 20 reads size[1]. With a scale of 1.5, a 120-pixel sprite
                // becomes 3.
                GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 60 * size[enemyIndex - 19];
            }
            else
            {
                GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta / 30;
            }
        }

        /// <summary>
        /// Advances the animation when the countdown runs out, unless a death sprite is showing or
        /// no frames are set.
        /// </summary>
        private void Update()
        {
            if (dieFlag)
            {
                return;
            }
            if (sprites.Count > 0)
            {
                timer -= Time.deltaTime;
                if (timer < 0)
                {
                    if (unScale)
                    {
                        timer = UnityEngine.Random.Range(0.06f, 0.1f);
                    }
                    else 
                    {
                        timer = changeTimer;
                    }
                    // Wraps once index reaches the last slot. With 4 frames, index 3 goes to 0. An
                    // index left past the end of a shorter list also resets to 0.
                    index = (index > sprites.Count - 2) ? 0 : index + 1;
                    // In egg mode, wrapping means every frame has been shown once, so the
                    // component and object switch off instead of looping.
                    if (isEgg && index == 0)
                    {
                        enabled = false;
                        gameObject.SetActive(false);
                        return;
                    }
                    GetComponent<Image>().sprite = sprites[index];
                }
            }
        }

        /// <summary>
        /// Resets the Image tint to white, with no color multiplier.
        /// </summary>
        public void ShowImage()
        {
            GetComponent<Image>().color = Color.white;
        }

        /// <summary>
        /// A player-owned image reports the enemy as attacked, and any other image reports the
        /// player as attacked.
        /// </summary>
        public void TurnRed()
        {
            if (player)
            {
                GameManager.Instance.EnemyBeAttack();
            }
            else
            {
                GameManager.Instance.PlayerBeAttack();
            }
        }
    }
}
