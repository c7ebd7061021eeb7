using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
public class TVBtn : MonoBehaviour {
	public enum btnType{
		NULL,
		ChangePos,
		INPUT
	}
	public btnType btntype = btnType.NULL;
	public bool isStaticBtn = false;
	private GameObject chooseEffect;
	public int AppointLeftBtn = -1;
	public int AppointRightBtn = -1;
	public int AppointUpBtn = -1;
	public int AppointDownBtn = -1;
	public bool canchoose = true;
	public bool canEndToEnd = false;
	public ControlUITV myControlUITV;
	public bool touchToOnClick = false;
	public GameObject OnClickToOtherBtn;
	public float chooseScale = 1;
	public float mylocalScale = 1;
	public int IndexX;//横坐标从0开始
	public int IndexY;//纵坐标从0开始
	public int btnIndex;//直接索引，从0开始
	public bool IsAnyKey;
	private bool isOnChoose;
	public bool isonChooseSendMessage = false;
	public Action<System.Object> tvonclick;
	public Action<System.Object> tvonchoose;
	public Action<System.Object> tvchoosefalse;
	public float chooseAddY = 0;
	private bool getmyinitpos = false;
	Vector3 myinitpos = Vector3.zero;
	public GameObject chooseAddYObj;
	private bool chooseNow = false;
	public bool hasOpenChoosePanel = false;
	public float hasChangePosY = -5;
	InputField inputfield;

	void Awake(){
		if(transform.FindChild("choose")){
			chooseEffect = transform.FindChild("choose").gameObject;
		}
		if(chooseAddYObj == null){
			chooseAddYObj = transform.gameObject;
		}
		if(btntype == btnType.INPUT){
			inputfield = GetComponent<InputField>();
		}
	}
	void Start () {
	}
	
	void Update () {
	}

	public void tvOnClick(){
		if(tvonclick != null){
			tvonclick(this);
			return;
		}
		ExecuteEvents.Execute<IPointerClickHandler>(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
	}

	public void ChooseNow(bool open){
		Choose(open);
	}

	public void Choose(bool open){
		setChooseUIActive(open);
		if(open){
		}
		if(!open){
		}
		if(open && !isStaticBtn){
			if(chooseScale != 0){
				transform.localScale = new Vector3(chooseScale,chooseScale);
			}
		}else{
			if(chooseScale != 0){
				if(mylocalScale != 0){
					transform.localScale = new Vector3(mylocalScale,mylocalScale);
				}else{
					transform.localScale = Vector3.one;
				}
			}
		}
		if(open){
			onChoose();
		}else{
			if(tvchoosefalse != null){
				tvchoosefalse(this);
			}
			if(btntype == btnType.ChangePos){
				if(chooseAddYObj == null){
					chooseAddYObj = transform.gameObject;
				}
				if(!getmyinitpos && chooseAddYObj != null){
					getmyinitpos = true;
					myinitpos = chooseAddYObj.transform.localPosition;
				}
				if(getmyinitpos){
					if(myinitpos.y != chooseAddYObj.transform.localPosition.y && chooseAddYObj != null){
						chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x,myinitpos.y,chooseAddYObj.transform.localPosition.z);
					}
				}
			}else if(btntype == btnType.INPUT){
				if(inputfield){
					inputfield.enabled = false;
				}
			}
		}
		isOnChoose = open;
	}

	void onChoose(){
		if(touchToOnClick){	
			if(!isOnChoose){
				if(gameObject.activeInHierarchy){
					isonChooseSendMessage = true;
					ExecuteEvents.Execute<IPointerClickHandler>(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
					isonChooseSendMessage = false;
				}
			}
		}else if(tvonchoose != null){
			if(gameObject.activeInHierarchy){
				tvonchoose(this);
			}
		}
		if(btntype == btnType.ChangePos){
			if(chooseAddYObj == null){
				chooseAddYObj = transform.gameObject;
			}
			if(!getmyinitpos && chooseAddYObj != null){
				getmyinitpos = true;
				myinitpos = chooseAddYObj.transform.localPosition;
			}
			if(getmyinitpos){
				if(myinitpos.y == chooseAddYObj.transform.localPosition.y && chooseAddYObj != null){
					chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x,
						chooseAddYObj.transform.localPosition.y + chooseAddY,chooseAddYObj.transform.localPosition.z);
				}
			}
		}else if(btntype == btnType.INPUT){
			inputfield.enabled = true;
			inputfield.ActivateInputField();
		}
	}
		
	private void setChooseUIActive(bool Active) {		
		if (chooseEffect) {
			chooseEffect.SetActive(Active);
			if(Active){
				UIControl.GetInstance().ChooseBtn(null);
			}
		} else {
			if(Active){
				UIControl.GetInstance().ChooseBtn(transform);
			}
		}		
	}
	public void SetBtnIndex(int x, int y, int index) {
		IndexX = x;
		IndexY = y;
		btnIndex = index;
	}

	public int[] GetBtnIndex() {
		return new int[]{IndexX, IndexY};
	}

	public void SetMyControlUITV(ControlUITV uitv, float scrollsiewintX, float scrollviewintY) {
		myControlUITV = uitv;
	}

	public bool openChoosePanel(){
		bool canopen = false;
		setChooseUIActive(true);
		if(chooseEffect != null){
			if(chooseEffect.transform.FindChild("choosep")){
				chooseEffect.transform.FindChild("choosep").gameObject.SetActive(true);
				if(chooseEffect.transform.FindChild("Sprite (1)")){
					chooseEffect.transform.FindChild("Sprite (1)").gameObject.SetActive(false);
				}
				if(chooseEffect.transform.FindChild("Sprite")){
					chooseEffect.transform.FindChild("Sprite").gameObject.SetActive(false);
				}
			}
		}
		if(transform.FindChild("NOChoosePanel")){
			if(transform.FindChild("NOChoosePanel").gameObject.activeSelf){
				transform.FindChild("NOChoosePanel").gameObject.SetActive(false);
			}
		}
		return canopen;
	}
	public void CloseChoosePanel(){
		if(chooseEffect != null){
			if(chooseEffect.transform.FindChild("choosep")){
				chooseEffect.transform.FindChild("choosep").gameObject.SetActive(false);
				if(chooseEffect.transform.FindChild("Sprite (1)")){
					chooseEffect.transform.FindChild("Sprite (1)").gameObject.SetActive(true);
				}
				if(chooseEffect.transform.FindChild("Sprite")){
					chooseEffect.transform.FindChild("Sprite").gameObject.SetActive(true);
				}
			}
		}
		if(transform.FindChild("NOChoosePanel")){
			if(!transform.FindChild("NOChoosePanel").gameObject.activeSelf){
				transform.FindChild("NOChoosePanel").gameObject.SetActive(true);
			}
		}
	}
}
