/*
 * Drives one button in the pet list. Choosing it forwards its indices to
 * GameManager.ChangePetShow. Once OpenPetButton marks the pet as owned, a click makes it the
 * active pet. That click stores the pet in PlayerPrefs, relabels every sibling button, advances
 * the pet guide when its conditions hold, and recomputes stats and the sight mask. Awake must run
 * before OpenPetButton or SetNotUse, because it caches the State label they write to.
 */
using UnityEngine;
using UnityEngine.UI;
using Devildom;

namespace Devildom
{
    public class PetButton : MonoBehaviour
    {
        /// <summary>
        /// Label child named "State" that shows in-use or tap-to-deploy text.
        /// </summary>
        Text state;
        public int BtnIndex;
        public int petIndex;
        /// <summary>
        /// True once OpenPetButton has run. It is forwarded to ChangePetShow.
        /// </summary>
        public bool Owing;

        void Awake()
        {
            state = transform.FindChild("State").GetComponent<Text>();
            GetComponentInChildren<TVBtn>().tvonchoose = Onchoose;
        }

        void Onchoose(object o)
        {
            // Shifts the indices on the way out. For example, BtnIndex 0 and petIndex 3 pass (1,
            // 2, Owing).
            GameManager.Instance.ChangePetShow(BtnIndex + 1, petIndex - 1, Owing);
        }

        /// <summary>
        /// Marks the pet owned, hides the "Owning" overlay, enables click-to-deploy and labels the
        /// button by whether it is the stored active pet.
        /// </summary>
        public void OpenPetButton()
        {
            Owing = true;
            transform.FindChild("Owning").gameObject.SetActive(false);
            GetComponentInChildren<Button>().onClick.AddListener(Onclick);
            // -1 is the value returned when no pet has been saved.
            if (PlayerPrefs.GetInt("devildom_pet", -1) == petIndex)
            {
                state.text = "上阵中";
            }
            else
            {
                state.text = "<color=white>点击上阵</color>";
            }
            state.gameObject.SetActive(true);
        }

        public void SetNotUse()
        {
            state.text = "<color=white>点击上阵</color>";
        }

        void Onclick()
        {
            // Clicking the pet that is already active skips ChangePet but still refreshes labels
            // and stats below.
            if (PlayerPrefs.GetInt("devildom_pet", -1) != petIndex)
            {
                GameManager.Instance.petChange = true;
                GameManager.Instance.ChangePet(petIndex);
            }
            // The parent's children include this button too, so all of them are reset before this
            // one is marked in use after the loop.
            foreach (PetButton t in transform.parent.GetComponentsInChildren<PetButton>())
            {
                t.SetNotUse();
                t.GetComponentInChildren<TVBtn>().canchoose = true;
                //指南进行到宠物指南且等级已达到时，结束指南
                if (PlayerPrefs.GetInt("devildom_guide") == 2 && PlayerPrefs.GetInt("devildom_level") >= GameManager.Instance.petGuideLevel)
                {
                    // Once the guide is set to 3, the check fails for the remaining buttons, so
                    // this block runs at most once per click.
                    PlayerPrefs.SetInt("devildom_guide", 3);
                    GameManager.Instance.CloseMyPet();
                    GameManager.Instance.ClosePetShop();
                    GameManager.Instance.transform.FindChild("guideBg").gameObject.SetActive(false);
                    MapManager.Instance.maomaoTalk.SetActive(false);
                    MapManager.Instance.maomaoTalk.GetComponentInChildren<Text>().text = "有金币记得去<color=#77FF77FF>强化商人</color>那里强化哦！喵~";
                    if (MapManager.Instance.maomaoTalkCor != null)
                    {
                        MapManager.Instance.StopCoroutine(MapManager.Instance.maomaoTalkCor);
                    }
                }
            }
            state.text = "上阵中";
            PlayerPrefs.SetInt("devildom_pet", petIndex);
            PlayerPrefs.Save();
            GameManager.Instance.petIndex = petIndex;
            // Each of these is called with a zero amount.
            GameManager.Instance.savedata.AddHpTotal(0);
            GameManager.Instance.savedata.AddAtt(0);
            GameManager.Instance.savedata.AddDef(0);
            GameManager.Instance.CountSight();
            // CountSight runs first so the mask uses the new sight. For example, sight 4 gives a
            // scale of 10 + 6 = 16 on both axes.
            GameManager.Instance.mask.localScale = new Vector2(10 + GameManager.Instance.sight * 1.5f, 10 + GameManager.Instance.sight * 1.5f);
        }
    }
}
