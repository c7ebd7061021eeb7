using UnityEngine;

//TV-remote focus of one panel. UIControl keeps the stack of panels; only the panel on top (UIControl.NowShowControlUITV) reads keys.
//Arrows move the focus between its buttons, a confirm key clicks the focused one.
//Moves: the button's Appoint*Btn (an index into buttons, -1 = none) first; else by grid (IndexX to the right, IndexY downwards) when any
//button has a non-zero IndexX or IndexY; else by the order of buttons (left/up = previous, right/down = next). canEndToEnd wraps round.
public class ControlUITV : MonoBehaviour {
	public static bool iscyber = false;//cyberTV channel (config "cyber", GSDK channel); no key of it is known to differ, so keys read the same
	public TVBtn nowBtn;
	public TVBtn[] buttons = new TVBtn[0];
	public bool isGetOldBut = false;//back on top after the panel above closed: true = focus nowBtn again, false = refresh()
	public ControlUITV fromUI;
	TVBtn[] fixedButtons;//buttons before the first refreshButtonsTable
	static int usedFrame = -1;//frame whose key press a panel has already acted on (usedBy: that panel; a destroyed one voids it)
	static ControlUITV usedBy;

	public static bool GetKeyDownForChannel(KeyCode key) {
		return Input.GetKeyDown(key);
	}

	//gamepad (手柄) direction
	public static bool GetKeyDownForHandle(KeyCode arrow) {
		return GetKeyDownForChannel(arrow);
	}

	static bool ConfirmDown() {
		return GetKeyDownForChannel(KeyCode.Return) || GetKeyDownForChannel(KeyCode.KeypadEnter) ||
			GetKeyDownForChannel(UIControl.DPAD_CENTER) || GetKeyDownForChannel(KeyCode.JoystickButton0);
	}

	static bool ArrowDown() {
		return GetKeyDownForChannel(KeyCode.LeftArrow) || GetKeyDownForChannel(KeyCode.RightArrow) ||
			GetKeyDownForChannel(KeyCode.UpArrow) || GetKeyDownForChannel(KeyCode.DownArrow);
	}

	void Update() {
		if(this != UIControl.NowShowControlUITV || !UIControl.CanResponseKeyControlUITV || (usedBy != null && usedFrame == Time.frameCount)) {
			return;
		}
		int dx = 0;
		int dy = 0;
		if(GetKeyDownForChannel(KeyCode.LeftArrow)) {
			dx = -1;
		}else if(GetKeyDownForChannel(KeyCode.RightArrow)) {
			dx = 1;
		}else if(GetKeyDownForChannel(KeyCode.UpArrow)) {
			dy = -1;
		}else if(GetKeyDownForChannel(KeyCode.DownArrow)) {
			dy = 1;
		}
		if(dx != 0 || dy != 0) {
			Use();
			Move(dx, dy);
		}else if(ConfirmDown()) {
			Use();
			if(!HasFocus()) {
				refresh();
			}
			if(nowBtn != null) {
				nowBtn.tvOnClick();
			}
		}
	}

	//Focus nowBtn, or the first button that can be chosen. Works before Awake.
	public void refresh() {
		if(!HasFocus()) {
			if(nowBtn != null) {
				nowBtn.Choose(false);
			}
			nowBtn = null;
			foreach(TVBtn b in buttons) {
				if(CanChoose(b)) {
					nowBtn = b;
					break;
				}
			}
		}
		if(nowBtn != null) {
			nowBtn.Choose(true);
		}else if(buttons.Length > 0) {
			UIControl.GetInstance().ChooseBtn(null);
		}
		//a panel that comes on top while a key is down does not act on that key too
		if(ConfirmDown() || ArrowDown()) {
			Use();
		}
	}

	void Use() {
		usedBy = this;
		usedFrame = Time.frameCount;
	}

	public void ChangeChooseBtn(TVBtn btn) {
		if(nowBtn != null && nowBtn != btn) {
			nowBtn.Choose(false);
		}
		nowBtn = btn;
		if(nowBtn != null) {
			nowBtn.Choose(true);
		}
	}

	//Buttons built at run time: the first count of btns, laid out in rows of columns from (startX, startY), btnIndex from startIndex.
	public void refreshButtonsTable(TVBtn[] btns, int count, int columns, int startX, int startY, int startIndex) {
		if(fixedButtons == null) {
			fixedButtons = buttons;
		}
		buttons = new TVBtn[count + fixedButtons.Length];
		for(int i = 0; i < count; i++) {
			btns[i].SetBtnIndex(startX + i % columns, startY + i / columns, startIndex + i);
			btns[i].SetMyControlUITV(this, 0, 0);
			buttons[i] = btns[i];
		}
		//the panel's own buttons (e.g. MyPet's BackButton) stay reachable, in the row below the table
		for(int i = 0; i < fixedButtons.Length; i++) {
			fixedButtons[i].SetBtnIndex(startX + i, startY + (count + columns - 1) / columns, startIndex + count + i);
			fixedButtons[i].canchoose = true;
			buttons[count + i] = fixedButtons[i];
		}
		ChangeChooseBtn(null);
	}

	bool CanChoose(TVBtn b) {
		return b != null && b.canchoose && b.gameObject.activeSelf;
	}

	bool HasFocus() {
		return CanChoose(nowBtn) && System.Array.IndexOf(buttons, nowBtn) >= 0;
	}

	void Move(int dx, int dy) {
		if(!HasFocus()) {
			refresh();
			return;
		}
		int appoint = dx < 0 ? nowBtn.AppointLeftBtn : dx > 0 ? nowBtn.AppointRightBtn : dy < 0 ? nowBtn.AppointUpBtn : nowBtn.AppointDownBtn;
		TVBtn next = null;
		if(appoint >= 0 && appoint < buttons.Length && CanChoose(buttons[appoint])) {
			next = buttons[appoint];
		}else if(IsGrid()) {
			next = FindInGrid(dx, dy);
		}else {
			next = FindInList(dx + dy);
		}
		if(next != null) {
			ChangeChooseBtn(next);
		}
	}

	bool IsGrid() {
		foreach(TVBtn b in buttons) {
			if(b.IndexX != 0 || b.IndexY != 0) {
				return true;
			}
		}
		return false;
	}

	//Nearest button that way, in the same row (column) first; with canEndToEnd the farthest one the other way in the same row (column).
	TVBtn FindInGrid(int dx, int dy) {
		TVBtn best = null;
		TVBtn far = null;
		int bestAhead = 0;
		int bestSide = 0;
		int farAhead = 0;
		foreach(TVBtn b in buttons) {
			if(b == nowBtn || !CanChoose(b)) {
				continue;
			}
			int ahead = dx != 0 ? (b.IndexX - nowBtn.IndexX) * dx : (b.IndexY - nowBtn.IndexY) * dy;
			int side = System.Math.Abs(dx != 0 ? b.IndexY - nowBtn.IndexY : b.IndexX - nowBtn.IndexX);
			if(ahead > 0 && (best == null || side < bestSide || (side == bestSide && ahead < bestAhead))) {
				best = b;
				bestAhead = ahead;
				bestSide = side;
			}
			if(ahead < 0 && side == 0 && (far == null || ahead < farAhead)) {
				far = b;
				farAhead = ahead;
			}
		}
		if(best == null && nowBtn.canEndToEnd) {
			return far;
		}
		return best;
	}

	TVBtn FindInList(int step) {
		int now = System.Array.IndexOf(buttons, nowBtn);
		for(int n = 1; n < buttons.Length; n++) {
			int i = now + step * n;
			if(i < 0 || i >= buttons.Length) {
				if(!nowBtn.canEndToEnd) {
					return null;
				}
				i = (i + buttons.Length) % buttons.Length;
			}
			if(CanChoose(buttons[i])) {
				return buttons[i];
			}
		}
		return null;
	}
}
