/*
 * Holds the player's stats, level, experience and currencies, mirrors them into Text fields on
 * three panels (player head, gold shop, battle) and persists them through PlayerPrefs keys. Init
 * must run before any other method, because every setter writes to the Text references it caches.
 * Hp, attack and defense are never stored whole: the AddHpTotal, AddAtt and AddDef methods rebuild
 * each from the character config at the current level plus a persisted bonus. SetExp and
 * LoadPlayer depend on those rebuilds, so lv must be correct before they run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Devildom
{
    public class SaveData : MonoBehaviour
    {
        public int hpTotal;
        public int att;
        public int def;
        public int gold;
        public int exp;
        public int diomend;
        public int lv;

        private Text GoldText;//自己
        private Text DiomendText;
        private Text HpTotal;
        private Text Attack;
        private Text Defense;
        private Text Level;
        private Text HpTotal2;//别人
        private Text Attack2;
        private Text Defense2;
        private Text level2;
        private Text HpTotal3;//战斗界面
        private Text Attack3;
        private Text Defense3;
        private Text Level3;
        private Text expTotal; //升级经验
        private Text expCurrent; //当前经验
        /// <summary>
        /// The fraction of the current level's threshold already earned; only SetExp updates it.
        /// </summary>
        public float expPercent;

        /// <summary>
        /// The GoldShop level label is found under this object, but the three gold shop stat labels
        /// come from GameManager.goldShop, so that must already exist.
        /// </summary>
        public void Init(bool first = false)
        {
            GoldText = transform.FindChild("Money/Gold").GetComponentInChildren<Text>();
            DiomendText = transform.FindChild("Money/Diomend").GetComponentInChildren<Text>();
            expTotal = transform.FindChild("PlayData/PlayerHead/ExpTotal").GetComponent<Text>();
            expCurrent = transform.FindChild("PlayData/PlayerHead/ExpCurrent").GetComponent<Text>();
            HpTotal = transform.FindChild("PlayData/PlayerHead/HpTotal").GetComponent<Text>();
            Attack = transform.FindChild("PlayData/PlayerHead/Attack").GetComponent<Text>();
            Defense = transform.FindChild("PlayData/PlayerHead/Defense").GetComponent<Text>();
            Level = transform.FindChild("PlayData/PlayerHead/Level").GetComponent<Text>();
            HpTotal3 = transform.FindChild("Battle/PlayerHead/HpTotal").GetComponent<Text>();
            Attack3 = transform.FindChild("Battle/PlayerHead/Attack").GetComponent<Text>();
            Defense3 = transform.FindChild("Battle/PlayerHead/Defense").GetComponent<Text>();
            Level3 = transform.FindChild("Battle/PlayerHead/Level").GetComponent<Text>();

            level2 = transform.FindChild("GoldShop/Level").GetComponentInChildren<Text>();
            HpTotal2 = GameManager.Instance.goldShop.transform.FindChild("Hp").GetComponentInChildren<Text>();
            Attack2 = GameManager.Instance.goldShop.transform.FindChild("Attack").GetComponentInChildren<Text>();
            Defense2 = GameManager.Instance.goldShop.transform.FindChild("Defense").GetComponentInChildren<Text>();

            // On a first run, SetLv(1) persists level 1, which the read below then picks up.
            // LoadPlayer later rebuilds hp, attack and defense for the current character.
            if (first)
            {
                hpTotal = GameManager.Instance.characterConfig.hp[0];
                att = GameManager.Instance.characterConfig.attack[0];
                def = GameManager.Instance.characterConfig.defense[0];
                SetLv(1);
            }
            // Missing PlayerPrefs keys read as 0, so a fresh save starts with no gold, diamonds or
            // experience.
            lv = PlayerPrefs.GetInt("devildom_lv");
            gold = PlayerPrefs.GetInt("devildom_gold");
            diomend = PlayerPrefs.GetInt("devildom_diomend");
            exp = PlayerPrefs.GetInt("devildom_exp");
            // Values above 10000 are shown in units of 万 with one decimal. Subtracting 0.05 makes
            // F1 round down, so 15990 shows "1.5" instead of "1.6". Exactly 10000 still shows in
            // full.
            if (gold > 10000)
            {
                GoldText.text = (gold / 10000f - 0.05f).ToString("F1") + "万";
            }
            else
            {
                GoldText.text = gold.ToString();
            }

            if (diomend > 10000)
            {
                DiomendText.text = (diomend / 10000f - 0.05f).ToString("F1") + "万";
            }
            else
            {
                DiomendText.text = diomend.ToString();
            }
            Level.text = lv + "";
            level2.text = "等级 " + lv;
            Level3.text = lv + "";
            // This must come after lv is loaded, because every stat rebuild scales with lv.
            LoadPlayer();
        }

        /// <summary>
        /// 加血量上限
        /// </summary>
        /// <param name="numAdd"></param>
        public void AddHpTotal(int numAdd)
        {
            // numAdd is added to the persisted bonus, so a call with 0 only recomputes the value.
            PlayerPrefs.SetInt("devildom_maxhp", PlayerPrefs.GetInt("devildom_maxhp") + numAdd);
            // Base hp plus (lv − 1) × potential, times 1.2 when petIndex is 3, rounded up, plus
            // the bonus. For example, base 100, potential 10, lv 3 and pet 3 give ceil(1.2 × 120)
            // = 144 before the bonus.
            hpTotal = Mathf.CeilToInt((GameManager.Instance.petIndex == 3 ? 1.2f : 1) * (GameManager.Instance.characterConfig.hp[GameManager.Instance.characterIndex]
                 + (lv - 1) * GameManager.Instance.characterConfig.hpPotential[GameManager.Instance.characterIndex])) + PlayerPrefs.GetInt("devildom_maxhp");
            HpTotal.text = "/ " + hpTotal.ToString();
            HpTotal2.text = "生命 " + hpTotal.ToString();
            HpTotal3.text = "/ " + hpTotal.ToString();
            // Setting current hp to the new maximum refills the player on every call, including
            // the calls from LoadPlayer.
            GameManager.Instance.playerhp = hpTotal;
            GameManager.Instance.HpCurrent.text = hpTotal.ToString();
            PlayerPrefs.Save();
        }
        /// <summary>
        /// 加攻击力
        /// </summary>
        /// <param name="numAdd"></param>
        public void AddAtt(int numAdd)
        {
            PlayerPrefs.SetInt("devildom_att", PlayerPrefs.GetInt("devildom_att") + numAdd);
            // GameManager.attack plus ceil(petFactor × (100 + attackRate)/100 × (base + (lv − 1) ×
            // potential)) plus the persisted bonus, with a factor of 1.2 when petIndex is 4. For
            // example, base 20, potential 5, lv 2 and rate 10 give ceil(1.1 × 25) = 28.
            att = GameManager.Instance.attack +
                Mathf.CeilToInt((GameManager.Instance.petIndex == 4 ? 1.2f : 1) *
                ((100f + GameManager.Instance.attackRate) / 100f * (GameManager.Instance.characterConfig.attack[GameManager.Instance.characterIndex] +
                (lv - 1) * GameManager.Instance.characterConfig.attackPotential[GameManager.Instance.characterIndex]))) + PlayerPrefs.GetInt("devildom_att");
            Attack.text = att.ToString();
            Attack2.text = "攻击 " + att.ToString();
            Attack3.text = att.ToString();
            PlayerPrefs.Save();
        }
        /// <summary>
        /// 加防御力
        /// </summary>
        /// <param name="numAdd"></param>
        public void AddDef(int numAdd)
        {
            PlayerPrefs.SetInt("devildom_def", PlayerPrefs.GetInt("devildom_def") + numAdd);
            // Defense uses the same formula as attack, with defenseRate and a 1.2 factor when
            // petIndex is 5.
            def = GameManager.Instance.defense +
                Mathf.CeilToInt((GameManager.Instance.petIndex == 5 ? 1.2f : 1) *
                ((100f + GameManager.Instance.defenseRate) / 100f * (GameManager.Instance.characterConfig.defense[GameManager.Instance.characterIndex] +
                (lv - 1) * GameManager.Instance.characterConfig.defensePotential[GameManager.Instance.characterIndex]))) + PlayerPrefs.GetInt("devildom_def");
            Defense.text = def.ToString();
            Defense2.text = "防御 " + def.ToString();
            Defense3.text = def.ToString();
            PlayerPrefs.Save();
        }
        /// <summary>
        /// 设置金币
        /// </summary>
        /// <param name="num"></param>
        public void SetGold(int num)
        {
            // num replaces the balance; it is not added to it, so callers pass the new total.
            gold = num;
            if (gold > 10000)
            {
                GoldText.text = (gold / 10000f - 0.05f).ToString("F1") + "万";
            }
            else
            {
                GoldText.text = gold.ToString();
            }
            PlayerPrefs.SetInt("devildom_gold", gold);
            PlayerPrefs.Save();
        }
        /// <summary>
        /// 设置钻石
        /// </summary>
        /// <param name="num"></param>
        public void SetDiomend(int num)
        {
            diomend = num;
            PlayerPrefs.SetInt("devildom_diomend", diomend);
            if (diomend > 10000)
            {
                DiomendText.text = (diomend / 10000f - 0.05f).ToString("F1") + "万";
            }
            else
            {
                DiomendText.text = diomend.ToString();
            }
            PlayerPrefs.Save();
        }
        /// <summary>
        /// 设置经验
        /// </summary>
        /// <param name="num"></param>
        public void SetExp(int num)
        {
            // num is the new experience total. The threshold for this level is Exp_Up_Num × lv,
            // and at most one level is gained per call. For example, if Exp_Up_Num were 100, lv 2
            // and num 250 would leave exp 50 at lv 3, with a new threshold of 300.
            if (num >= DataConst.Exp_Up_Num * lv)
            {
                this.exp = num - DataConst.Exp_Up_Num * lv;
                // lv is increased here, before SetLv stores and displays it, so the formulas below
                // already use the new level.
                SetLv(lv += 1);
                // The maximum hp is rebuilt here without refilling current hp, unlike AddHpTotal.
                hpTotal = Mathf.CeilToInt((GameManager.Instance.petIndex == 3 ? 1.2f : 1) * (GameManager.Instance.characterConfig.hp[GameManager.Instance.characterIndex]
                   + (lv - 1) * GameManager.Instance.characterConfig.hpPotential[GameManager.Instance.characterIndex])) + PlayerPrefs.GetInt("devildom_maxhp");
                HpTotal.text = "/ " + hpTotal.ToString();
                HpTotal2.text = "生命 " + hpTotal.ToString();
                HpTotal3.text = "/ " + hpTotal.ToString();
                AddAtt(0);
                AddDef(0);
                Attack.text = att.ToString();
                Defense.text = def.ToString();
                Attack2.text = "攻击 " + att.ToString();
                Defense2.text = "防御 " + def.ToString();
                Attack3.text = att.ToString();
                Defense3.text = def.ToString();
                GameManager.Instance.LevelUp();
            }
            else
            {
                this.exp = num;
            }
            // The threshold used here is the one for the level that was just reached.
            expPercent = (float)this.exp / (DataConst.Exp_Up_Num * lv);
            expTotal.text = "/ " + DataConst.Exp_Up_Num * lv;
            expCurrent.text = exp + "";
            PlayerPrefs.SetInt("devildom_exp", this.exp);
            PlayerPrefs.Save();
        }

        public void SetLv(int num)
        {
            lv = num;
            PlayerPrefs.SetInt("devildom_lv", lv);
            Level.text = lv + "";
            level2.text = "等级 " + lv;
            Level3.text = lv + "";
            PlayerPrefs.Save();
        }
        /// <summary>
        /// 加载人物
        /// </summary>
        public void LoadPlayer()
        {
            // Attack, defense and hp are rebuilt with zero increments. AddHpTotal also refills
            // current hp, so after loading the player starts at full health.
            AddAtt(0);
            AddDef(0);
            AddHpTotal(0);
            GameManager.Instance.playerhp = hpTotal;
            GameManager.Instance.HpCurrent.text = GameManager.Instance.playerhp.ToString();

            HpTotal.text = "/ " + hpTotal.ToString();
            Attack.text = att.ToString();
            Defense.text = def.ToString();

            HpTotal2.text = "生命 " + hpTotal.ToString();
            Attack2.text = "攻击 " + att.ToString();
            Defense2.text = "防御 " + def.ToString();

            HpTotal3.text = "/ " + hpTotal.ToString();
            Attack3.text = att.ToString();
            Defense3.text = def.ToString();

            expTotal.text = "/ " + DataConst.Exp_Up_Num * lv;
            expCurrent.text = exp + "";
            // The experience bar target is scaled so that a full level maps to 253, the same value
            // the hp bar is sent to. For example, exp 50 of a 200 threshold gives 63.25.
            GameManager.Instance.exp.GotoTarget((253f * exp) / (DataConst.Exp_Up_Num * lv));
            GameManager.Instance.hp.GotoTarget(253f);
        }
    }
}
