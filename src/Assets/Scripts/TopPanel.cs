/*
 * Displays two leaderboards read from a bundled SQLite file and slots the player's own result into
 * each. Init binds the panel's widgets, and on first use LoadTop fills two parallel lists from one
 * table, one list per score column. Refresh then ranks a level value against the first list and a
 * kill count against the second, filling the grid rows and self markers. Every rank method treats
 * a list as ordered from highest score down, and a tie ranks the player above the stored entry.
 * The panel is reached through one lazily created instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System.IO;
using System;
using System.Text;

namespace Devildom
{
    public class TopPanel : PanelBase
    {
        /// <summary>
        /// Row widgets of the first board, in the grid's child order. Init clears and rebuilds
        /// them, so the scene hierarchy sets the display order.
        /// </summary>
        List<topinfoUI> toplist01 = new List<topinfoUI>();
        List<topinfoUI> toplist02 = new List<topinfoUI>();
        /// <summary>
        /// Self-rank markers under top01/MyRank. Refresh lights index i when the player lands on
        /// visible row i, and index 10 when the player ranks below all rows, so this needs at least
        /// eleven children.
        /// </summary>
        List<Image> myRank = new List<Image>();
        List<Image> myRank02 = new List<Image>();
        /// <summary>
        /// Extra row that shows the player's rank when it falls below the visible grid.
        /// </summary>
        topinfoUI myInfo = new topinfoUI();
        topinfoUI myInfo02 = new topinfoUI();
        GameObject notInRank;
        GameObject notInRank02;

        public TopPanel()
        {

        }

        /// <summary>
        /// 单例
        /// </summary>
        /// <returns></returns>
        static TopPanel _instance;
        /// <summary>
        /// Builds the panel on the first call and returns that same object afterwards, so the lists
        /// loaded by LoadTop stay in memory across openings.
        /// </summary>
        public static TopPanel GetInstance()
        {
            if(_instance == null)
            {
                _instance = new TopPanel();
            }
            return _instance;
        }

        /// <summary>
        /// Parallel lists filled from the same rows: the first from Name/Score, the second from
        /// Name02/Score02.
        /// </summary>
        List<TopInfo> ranklist = new List<TopInfo>();
        List<TopInfo> ranklist2 = new List<TopInfo>();

        /// <summary>
        /// Returns the 1-based slot the score would take: the first entry it equals or beats. For
        /// example, scores 100, 80, 50 give 2 for a score of 80 and 4 for a score of 10, and an
        /// empty list gives 1.
        /// </summary>
        public int GetMyRank(int myscore)
        {
            int selfrank = ranklist.Count + 1;
            for (int i = 0; i < ranklist.Count; i++)
            {
                if (myscore >= ranklist[i].score)
                {
                    selfrank = (i + 1);
                    break;
                }
            }
            return selfrank;
        }
        
        /// <summary>
        /// Same rule as GetMyRank, applied to the second list.
        /// </summary>
        public int GetMyRank2(int myscore)
        {
            int selfrank = ranklist2.Count + 1;
            for (int i = 0; i < ranklist2.Count; i++)
            {
                if (myscore >= ranklist2[i].score)
                {
                    selfrank = (i + 1);
                    break;
                }
            }
            return selfrank;
        }

        /// <summary>
        /// Builds a window of up to three entries around the player, in rank order. With scores
        /// 100, 80, 50, a score of 90 gives [100, you, 80], 200 gives [you, 100, 80] and 10 gives
        /// [80, 50, you]. An empty list gives only the player.
        /// </summary>
        public List<TopInfo> getMyRankList(string myname,int myscore)
        {
            int selfrank = ranklist.Count + 1;
            for(int i = 0;i < ranklist.Count;i ++)
            {
                if(myscore >= ranklist[i].score)
                {
                    selfrank = (i+1);
                    break;
                }
            }
            Debug.Log("自己排名" + selfrank);

            List<TopInfo> infolist = new List<TopInfo>();
            // Walks upward from the entry just above the player. It takes one entry when the
            // player ranks inside the list and two when the player is past its end, so the window
            // still reaches three.
            for (int i = selfrank - 1 - 1; i >= 0; i--)
            {
                infolist.Add(ranklist[i]);
                if (selfrank <= ranklist.Count)
                {
                    break;
                }
                if (infolist.Count >= 2)
                {
                    break;
                }
            }
            // The walk collected entries from lower rank to higher, so reversing restores
            // top-first order. These are the stored objects and keep their loaded IDs.
            infolist.Reverse();
            TopInfo selfInfo = new TopInfo();
            selfInfo.id = selfrank;
            selfInfo.name = myname;
            selfInfo.score = myscore;
            infolist.Add(selfInfo);
            // Entries below the player are copies with ID i + 2, because inserting the player
            // pushes each one down a place.
            for(int i = selfrank - 1;i < ranklist.Count;i ++)
            {
                TopInfo belowInfo = new TopInfo();
                belowInfo.id = i + 2;
                belowInfo.name = ranklist[i].name;
                belowInfo.score = ranklist[i].score;
                infolist.Add(belowInfo);
                if(infolist.Count >= 3)
                {
                    break;
                }
            }
            return infolist;
        }

        /// <summary>
        /// Same window as getMyRankList, built from the second list.
        /// </summary>
        public List<TopInfo> getMyRankList2(string myname, int myscore)
        {
            int selfrank = ranklist2.Count + 1;
            for (int i = 0; i < ranklist2.Count; i++)
            {
                if (myscore >= ranklist2[i].score)
                {
                    selfrank = (i + 1);
                    break;
                }
            }
            Debug.Log("自己排名" + selfrank);

            List<TopInfo> infolist = new List<TopInfo>();
            for (int i = selfrank - 1 - 1; i >= 0; i--)
            {
                infolist.Add(ranklist2[i]);
                if (selfrank <= ranklist2.Count)
                {
                    break;
                }
                if (infolist.Count >= 2)
                {
                    break;
                }
            }
            infolist.Reverse();
            TopInfo selfInfo = new TopInfo();
            selfInfo.id = selfrank;
            selfInfo.name = myname;
            selfInfo.score = myscore;
            infolist.Add(selfInfo);
            for (int i = selfrank - 1; i < ranklist2.Count; i++)
            {
                TopInfo belowInfo = new TopInfo();
                belowInfo.id = i + 2;
                belowInfo.name = ranklist2[i].name;
                belowInfo.score = ranklist2[i].score;
                infolist.Add(belowInfo);
                if (infolist.Count >= 3)
                {
                    break;
                }
            }
            return infolist;
        }


        /// <summary>
        /// Must run before Refresh. It wires the quit button, stores the file name LoadTop reads
        /// and collects both boards' widgets. The top01 and top02 blocks are skipped if absent, but
        /// myInfo, notInRank and their second-board twins are looked up unconditionally.
        /// </summary>
        public void Init(Transform t, string dbname)
        {
            transform = t;
            transform.FindChild("quitbtn").GetComponent<Button>().onClick.AddListener(Close);

            filename = dbname;
            // Loads only while the first list is empty, so later calls reuse the rows already
            // read, whatever dbname they pass.
            if (ranklist.Count == 0)
            {
                LoadTop();
            }

            toplist01.Clear();
            toplist02.Clear();
            myRank.Clear();
            myRank02.Clear();

            Transform t01 = transform.FindChild("top01");
            if (t01)
            {
                Transform t_gird = t01.FindChild("grid");
                foreach (Transform item in t_gird)
                {
                    topinfoUI top_info = new topinfoUI();
                    top_info.Init(item);
                    toplist01.Add(top_info);
                }

                Transform t_rank = t01.FindChild("MyRank");
                foreach (Transform item in t_rank)
                {
                    myRank.Add(item.GetComponent<Image>());
                }
            }
            myInfo.Init(transform.FindChild("myInfo"));
            notInRank = transform.FindChild("notInRank").gameObject;

            Transform t02 = transform.FindChild("top02");
            if (t02)
            {
                Transform t_gird = t02.FindChild("grid");
                foreach (Transform item in t_gird)
                {
                    topinfoUI top_info = new topinfoUI();
                    top_info.Init(item);
                    toplist02.Add(top_info);
                }

                Transform t_rank = t02.FindChild("MyRank");
                foreach (Transform item in t_rank)
                {
                    myRank02.Add(item.GetComponent<Image>());
                }
            }
            myInfo02.Init(transform.FindChild("myInfo02"));
            notInRank02 = transform.FindChild("notInRank02").gameObject;
        }

        /// <summary>
        /// Clears the game's pause flag before hiding the panel.
        /// </summary>
        void Close()
        {
            GameManager.Instance.ispause = false;
            Show(false);
        }

        string filename;
        /// <summary>
        /// Copies the StreamingAssets file into memory, opens it as a stream and adds each row to
        /// both lists. An empty read logs an error and leaves the lists empty, so the next Init
        /// tries again.
        /// </summary>
        void LoadTop()
        {
            SQLiteDB db = new SQLiteDB();
            string url = string.Empty;
            url = Path.Combine(Application.streamingAssetsPath, filename);
            WWW reader = new WWW(url);
            // Spins until the request finishes, blocking the frame, because the rows are read
            // right after.
            while (!reader.isDone) { }
            if (reader.bytes.Length > 0)
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(reader.bytes, 0, reader.bytes.Length);

                db.OpenStream("stream2", ms);

                SQLiteQuery qr;
                // The itempay flag at load time picks the table, and since loading happens once,
                // later changes to the flag do not switch it.
                if (GameManager.Instance.itempay)
                {
                    qr = new SQLiteQuery(db, "SELECT * FROM Top2");
                }
                else
                {
                    qr = new SQLiteQuery(db, "SELECT * FROM Top");
                }
                while (qr.Step())
                {
                    TopInfo info = new TopInfo();
                    info.id = qr.GetInteger("ID");
                    info.name = qr.GetString("Name");
                    info.score = qr.GetInteger("Score");
                    ranklist.Add(info);

                    TopInfo info2 = new TopInfo();
                    info2.id = qr.GetInteger("ID");
                    info2.name = qr.GetString("Name02");
                    info2.score = qr.GetInteger("Score02");
                    ranklist2.Add(info2);
                }
                qr.Release();
                db.Close();
            }
            else
            {
                Debug.LogError("没有找到data");
            }
            db.Close();
        }

        /// <summary>
        /// Renders both boards with the same steps: level is ranked against the first list and kill
        /// against the second.
        /// </summary>
        public void Refresh(string myname, int level,int kill)
        {
            foreach (var item in myRank)
            {
                item.enabled = false;
            }

            notInRank.SetActive(false);

            bool in_rank = true;
            bool select = false;
            int selfrank = ranklist.Count + 1;
            for (int i = 0; i < ranklist.Count; i++)
            {
                if (level >= ranklist[i].score)
                {
                    selfrank = (i + 1);
                    break;
                }
                // Reached only when no entry matched, meaning the score is under every entry. With
                // an empty list the loop never runs, so in_rank stays true and the rank is 1.
                if (i == ranklist.Count - 1)
                {
                    in_rank = false;
                }
            }
            Debug.Log("自己冒险排名" + selfrank);

            int index = 0;
            // Puts the player on the row matching their rank and shifts the stored entries after
            // it down one. For rank 4, rows 1-3 show entries 0-2, row 4 shows the player and row 5
            // onward show entries 3 and up. The list needs an entry for every row the player does
            // not take.
            for (int i = 0; i < toplist01.Count; i++)
            {
                if (i + 1 == selfrank)
                {
                    toplist01[i].Refresh(i + 1, myname, level, true);
                    select = true;
                    myRank[i].enabled = true;
                }
                else
                {
                    toplist01[i].Refresh(i + 1, ranklist[index].name, ranklist[index].score, false);
                    index += 1;
                }
            }
            // The player missed the visible rows. If they beat some lower entry, myInfo and marker
            // 10 show the rank; if they beat none, notInRank is shown.
            if (!select)
            {
                if (in_rank)
                {
                    myRank[10].enabled = true;
                    myInfo.transform.gameObject.SetActive(true);
                    myInfo.Refresh(selfrank, myname, level, true);
                }
                else
                {
                    notInRank.SetActive(true);
                    myInfo.transform.gameObject.SetActive(false);
                }
            }
            else
            {
                myInfo.transform.gameObject.SetActive(false);
            }

            foreach (var item in myRank02)
            {
                item.enabled = false;
            }

            notInRank02.SetActive(false);

            in_rank = true;
            select = false;
            // The second board repeats these steps with kill, the second list and its own widgets.
            selfrank = ranklist2.Count + 1;
            for (int i = 0; i < ranklist2.Count; i++)
            {
                if (kill >= ranklist2[i].score)
                {
                    selfrank = (i + 1);
                    break;
                }
                if (i == ranklist2.Count - 1)
                {
                    in_rank = false;
                }
            }
            Debug.Log("自己爬塔排名" + selfrank);

            index = 0;
            for (int i = 0; i < toplist02.Count; i++)
            {
                if (i + 1 == selfrank)
                {
                    toplist02[i].Refresh(i + 1, myname, kill, true);
                    select = true;

                    myRank02[i].enabled = true;
                }
                else
                {
                    toplist02[i].Refresh(i + 1, ranklist2[index].name, ranklist2[index].score, false);
                    index += 1;
                }
            }
            if (!select)
            {
                if (in_rank)
                {
                    myRank02[10].enabled = true;
                    myInfo02.transform.gameObject.SetActive(true);
                    myInfo02.Refresh(selfrank, myname, kill, true);
                }
                else
                {
                    notInRank02.SetActive(true);
                    myInfo02.transform.gameObject.SetActive(false);
                }
            }
            else
            {
                myInfo02.transform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Besides the base toggle, adds the panel object to UIControl when shown and removes it
        /// when hidden.
        /// </summary>
        public override void Show(bool b)
        {
            base.Show(b);
            if (b)
            {
                UIControl.GetInstance().addUI(transform.gameObject);
            }
            else
            {
                UIControl.GetInstance().closeUI(transform.gameObject);
            }
        }
    }

    public class topinfoUI : PanelBase
    {
        public topinfoUI()
        {

        }

        public void Init(Transform t)
        {
            transform = t;
        }

        /// <summary>
        /// Writes rank, name and score into the num, name and score Text children. The values are
        /// wrapped in a rich-text color tag only when both self and isLittle are set.
        /// </summary>
        public void Refresh(int id, string name, int score, bool self, bool isLittle = false)
        {
            if (self && isLittle)
            {
                transform.FindChild("num").GetComponent<Text>().text = "<color=#49FF60FF>" + id + "</color>";
                transform.FindChild("name").GetComponent<Text>().text = "<color=#49FF60FF>" + name + "</color>";
                transform.FindChild("score").GetComponent<Text>().text = "<color=#49FF60FF>" + score + "</color>";
            }
            else
            {
                transform.FindChild("num").GetComponent<Text>().text = id + string.Empty;
                transform.FindChild("name").GetComponent<Text>().text = name + string.Empty;
                transform.FindChild("score").GetComponent<Text>().text = score + string.Empty;
            }
            // The self child is optional. When it exists, it is shown on the player's row and
            // hidden on the others.
            if (transform.FindChild("self"))
            {
                transform.FindChild("self").gameObject.SetActive(self);
            }
        }

    }

    /// <summary>
    /// One leaderboard entry. id holds the row ID for loaded entries and the rank for copies made
    /// by getMyRankList.
    /// </summary>
    public class TopInfo
    {
        public int id;
        public string name;
        public int score;
    }
}
