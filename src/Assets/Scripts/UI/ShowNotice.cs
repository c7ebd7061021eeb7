using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Devildom {
	//Floating texts: the notice prefabs (gold, diamond, heal, damage, levelUp, exp, noticeBuy2, equipment) float up and go away;
	//the battle children (Battle/damagePlayer, healPlayer, damageEnemy) show a number for a moment and hide again.
	public class ShowNotice : MonoBehaviour {
		const float riseY = 40;//how far a tip floats up
		const float tipTime = 1;//how long a tip lives
		const float battleTime = 0.8f;//how long a battle number stays (a side attacks every 1.6 s)

		//Shows text at worldPos (a world point, already raised by the caller for each stackIndex), floats it up and destroys it.
		//isEquipment keeps it twice as long; flag and stackIndex change nothing here.
		public void EnableTips(string text, Vector2 worldPos, bool flag, int stackIndex = 0, bool isEquipment = false) {
			Text t = GetComponentInChildren<Text>();
			t.text = text;
			transform.SetParent(GameManager.Instance.notice);
			transform.position = UIControl.GetInstance().WorldToUIPoint(worldPos);
			float time = isEquipment ? tipTime * 2 : tipTime;
			t.DOFade(0, time);
			transform.DOLocalMoveY(transform.localPosition.y + riseY, time).OnComplete(() => {
				Destroy(gameObject);
			});
		}

		public void ShowAttack(string text, bool isCrit = false) {
			Show(text, isCrit ? 1.5f : 1);
		}

		public void ShowMiss() {
			Show("闪避", 1);
		}

		public void ShowHeal(string text) {
			Show(text, 1);
		}

		void Show(string text, float scale) {
			gameObject.SetActive(true);
			GetComponentInChildren<Text>().text = text;
			transform.localScale = new Vector3(scale, scale, 1);
			CancelInvoke();
			Invoke("Hide", battleTime);
		}

		void Hide() {
			gameObject.SetActive(false);
		}
	}
}
