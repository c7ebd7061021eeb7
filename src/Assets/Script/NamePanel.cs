/*
 * Runs a name-entry panel through one shared instance. Init wires the input field and two buttons,
 * then loads a forbidden-word list and two name-part lists once from a SQLite file under
 * StreamingAssets. It fills the field with a random two-part name that the player can re-roll or
 * edit. Ok checks the text against the forbidden words, stores it in PlayerPrefs, copies it to two
 * player-name labels and hides the panel. Init must run before any button press, because the
 * fields stay null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
namespace Devildom
{
public class NamePanel :PanelBase {
	private string filename;
	private InputField input;
	private Transform image;
	private Sprite spriteOrigin;
	private Sprite sprite;
	List<string> name01list=new List<string>();
	List<string> name02list=new List<string>();
	List<string> wrongnamelist=new List<string>();
	/// <summary>
	/// Stays true only until the first RandName call, so the name filled in during loading does not
	/// swap the sprite.
	/// </summary>
	private bool first=true;
	private  MonoComponent monoCom;

private static NamePanel _instance;
public NamePanel(){

}
public static NamePanel GetInstance()
{
if(_instance == null)
{
_instance = new NamePanel();
}
return _instance;
}
	public  void Init(Transform t,string dbname){
		transform = t;
		filename = dbname;
	input =t.FindChild("Input").GetComponent<InputField>();
		t.FindChild ("randButton").GetComponent<Button> ().onClick.AddListener (RandName);
		t.FindChild ("Button").GetComponent<Button> ().onClick.AddListener (Ok);
		image = t.FindChild ("rand");
		monoCom = t.gameObject.AddComponent<MonoComponent> ();
		spriteOrigin=t.GetComponentInParent<GameManager>().spriteOrigin;
		sprite =t.GetComponentInParent<GameManager>().sprite;
	// The lists live on the singleton, so a second Init reuses them. LoadName ends by calling
	// RandName, which is why input, image and the sprites are assigned above first.
	if(name01list.Count==0)
		LoadName ();
	}
	void LoadName(){
		SQLiteDB db = new SQLiteDB ();
		string path = string.Empty;
		path = Path.Combine(Application.streamingAssetsPath, filename);
		WWW w = new WWW(path);
		// Spins until the download finishes, blocking the frame until the bytes are ready.
		while(!w.isDone)
		{}
		if (w.bytes.Length > 0)
		{
			var data = new MemoryStream();
			data.Write(w.bytes, 0, w.bytes.Length);
			db.OpenStream("stream2", data);
			
			// WrongName is read before Name, because IsNameOK filters each candidate part against
			// this list.
			SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM WrongName");
			while (qr.Step())
			{
				wrongnamelist.Add( qr.GetString("Name"));
			}
		
			qr.Release();		
			qr= new SQLiteQuery(db, "SELECT * FROM Name");
			while (qr.Step())
			{
				if(IsNameOK(qr.GetString("Name01")))
				name01list.Add( qr.GetString("Name01"));
				if(IsNameOK(qr.GetString("Name02")))
				name02list.Add(qr.GetString("Name02"));
			}
			qr.Release();
			db.Close();
		}
		else
		{
			Debug.LogError("没有找到data");
		}
		
		db.Close();	
		RandName ();
	}
	void RandName(){
		// The int overload of Random.Range excludes its maximum, so each index falls in
		// 0..Count-1. An empty list makes index 0 out of range and throws.
		input.text = name01list [Random.Range (0, name01list.Count)] + name02list [Random.Range (0, name02list.Count)];
		if (first) {
			first = false;
			return;
		}
		// Shows the alternate sprite on the rand image. It hands MonoComponent 0.15 and a callback
		// that puts the original sprite back.
		image.GetComponent<Image> ().sprite = sprite;
		monoCom.StartCoroutine (0.15f,delegate(object x) {
			
			image.GetComponent<Image> ().sprite = spriteOrigin;
		});
	}
	void Ok(){
		// Empty text is rejected first, then forbidden words. Either failure shows a notice and
		// leaves the panel open.
		if (input.text != string.Empty) {
			if (IsNameOK (input.text)) {
				GameManager.Instance.button.SetActive (true);
				PlayerPrefs.SetString ("devildomname", input.text);
				PlayerPrefs.Save ();
				GameManager.Instance.playData.transform.FindChild ("PlayerHead/PlayerName").GetComponent<Text> ().text=PlayerPrefs.GetString ("devildomname");
				GameManager.Instance.battletrans.FindChild ("PlayerHead/PlayerName").GetComponent<Text> ().text=PlayerPrefs.GetString ("devildomname");
				Show (false);
			}
			else{
				GameManager.Instance.Notice("包含非法字符!",NoticeType.BuyInfo);
			}
		}
		else{
			GameManager.Instance.Notice("昵称不能为空!",NoticeType.BuyInfo);
		}

	 
	}
	/// <summary>
	/// Rejects any name containing a listed word as a substring: with "ab" listed, "xaby" fails.
	/// The comparison is case-sensitive.
	/// </summary>
	bool IsNameOK(string str){
		for (int i=0; i<wrongnamelist.Count;i++) {
			if(str.Contains(wrongnamelist[i]))
				return false;
		}

		return true;
	}
    /// <summary>
    /// Opening registers the panel with UIControl and closing removes it, so Ok's Show(false) also
    /// unregisters it.
    /// </summary>
    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
            UIControl.GetInstance().addUI(transform.gameObject);
        else
            UIControl.GetInstance().closeUI(transform.gameObject);
    }
}}
