using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIControl : PanelBase {

	MonoComponent mono;
	public static KeyCode DPAD_CENTER = (KeyCode)10;
	Transform chooseobj;
	Transform targettrans;
	public static List<ControlUITV> controlList = new List<ControlUITV>();
	public static ControlUITV NowShowControlUITV;
	public static bool CanResponseKeyControlUITV = true;
	Canvas canvas;
	private static UIControl _instance;
	public static UIControl GetInstance () {
		if (_instance == null) {
			_instance = new UIControl();
		}
		return _instance;
	}
	public void Init(Transform t){
		transform = t;
		mono = transform.gameObject.AddComponent<MonoComponent>();
		mono.OnUpdate = Update;
		canvas = t.GetComponent<Canvas>();
		chooseobj = t.FindChild("choose");
	}

	void Update () {
		if(targettrans){
			if(chooseobj.position != targettrans.position){
				chooseobj.position = targettrans.position;
			}
		}
	}

	public Vector3 WorldToUIPoint(Transform worldGo){
		if(canvas){
			Vector3 pos = Camera.main.WorldToScreenPoint(worldGo.position);
			Vector3 temp = canvas.worldCamera.ScreenToWorldPoint(pos);
			return new Vector3(temp.x, temp.y, canvas.transform.position.z);
		}
		return Vector3.zero;
	}

	public Vector3 WorldToUIPoint(Vector3 worldPos){
		if(canvas){
			Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
			Vector3 temp = canvas.worldCamera.ScreenToWorldPoint(pos);
			return new Vector3(temp.x, temp.y, canvas.transform.position.z);
		}
		return Vector3.zero;

	}

	public void addUI(GameObject obj){
		if(NowShowControlUITV){
			if(NowShowControlUITV.nowBtn != null){
				NowShowControlUITV.nowBtn.Choose(false);
			}
		}


		ControlUITV ui = obj.GetComponent<ControlUITV>();
		if(ui && NowShowControlUITV != ui) {
			controlList.Add(ui);
			NowShowControlUITV = ui;
			ui.refresh();
			if(ui.buttons.Length == 0) {
				ChooseBtn(null);
			}
		}
	}

	public void closeUI(GameObject obj){
		ControlUITV ui = obj.GetComponent<ControlUITV>();
		if(controlList.Count > 0 && controlList[controlList.Count - 1] == ui){
			controlList.RemoveAt(controlList.Count - 1);
			if(controlList.Count == 0){
				NowShowControlUITV = null;
				ChooseBtn(null);
				return;
			}
			NowShowControlUITV = controlList[controlList.Count - 1];
			if(!NowShowControlUITV.isGetOldBut){
				NowShowControlUITV.refresh();
			}else{
				if(NowShowControlUITV.nowBtn != null){
					NowShowControlUITV.nowBtn.Choose(true);
				}else{
					ChooseBtn(null);
				}
			}
		}
	}

	public void changeUIImmediatly(GameObject obj){
		foreach (var item in controlList) {
			if(item.nowBtn != null){
				item.nowBtn.Choose(false);
			}
		}
		controlList.Clear();
		chooseobj.gameObject.SetActive(false);
		NowShowControlUITV = null;
		ControlUITV ui = obj.GetComponent<ControlUITV>();
		if(ui && NowShowControlUITV != ui) {
			controlList.Add(ui);
			NowShowControlUITV = ui;
			ui.refresh();
		}
	}

	public void changeUIInPanel(GameObject obj){
		foreach (var item in controlList) {
			if(item.nowBtn != null){
				item.nowBtn.Choose(false);
			}
		}

		ControlUITV ui = obj.GetComponent<ControlUITV>();
		if(ui && NowShowControlUITV != ui) {
			ControlUITV FromUI = ui.fromUI;
			if(FromUI == null){
				FromUI = ui;
			}
			if(controlList.Count == 0 || controlList[controlList.Count - 1] != FromUI){
				controlList.Add(ui);
			}
			NowShowControlUITV = ui;
			ui.refresh();
			if(ui.buttons.Length == 0) {
				ChooseBtn(null);
			}
		}
	}

	public void changeUI(GameObject obj) {
		foreach (var item in controlList) {
			if(item.nowBtn != null){
				item.nowBtn.Choose(false);
			}
		}
		controlList.Clear();
		NowShowControlUITV = null;
		mono.StartCoroutine(changeUIWaitTime(obj));
	}

	IEnumerator changeUIWaitTime(GameObject obj){
		chooseobj.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.01f);
		ControlUITV ui = obj.GetComponent<ControlUITV>();
		if(ui && NowShowControlUITV != ui) {
			controlList.Add(ui);
			NowShowControlUITV = ui;
			ui.refresh();
			if(ui.buttons.Length == 0) {
				ChooseBtn(null);
			}
		}
	}

	public void ChooseBtn(Transform trans){
		if(trans == null || !trans.gameObject.activeSelf){			
			chooseobj.gameObject.SetActive(false);
		}else{
			targettrans = trans;
			chooseobj.gameObject.SetActive(true);
			chooseobj.position = trans.position;
		}
	}
}
