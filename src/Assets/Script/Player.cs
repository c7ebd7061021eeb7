/*
 * Moves the player one grid cell at a time and keeps a pet beside it. Move(dir, target) starts
 * startMove, which slides the body toward the target cell and snaps to it once it passes. Moving
 * toward the pet's side swaps the pet to the other side with a PetToX coroutine. Otherwise
 * startMovePet moves the pet one cell after a short delay. Each pet coroutine adds one entry to
 * ismovingPet and removes it when it ends or is stopped, and the pet's run animation stops when
 * the queue empties. Sorting orders come from the grid row, so lower rows draw in front.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Devildom
{
public class Player : MonoBehaviour
{
	/// <summary>
	/// True only while startMove is sliding. Move(Vector3) clears it.
	/// </summary>
	public bool ismoving;
	public Direction currentdir = Direction.UP;
	/// <summary>
	/// The side of the player the pet stands on, not the way it faces: PetToLeft puts the pet one
	/// step left and sets LEFT.
	/// </summary>
	public Direction currentPetdir = Direction.UP;
	/// <summary>
	/// Grid coordinates. They change only when a slide arrives or on Move(Vector3).
	/// </summary>
	public Vector2 position;
	public Vector2 targetpos;
	public SpriteRenderer weaponRenderer;
	public SpriteRenderer gungRenderer;
	public SpriteRenderer gungRenderer2;
	public SpriteRenderer petRender;
	public Animator animator;
	public Transform pet;
	/// <summary>
	/// Used as a counter of running pet coroutines. Only its Count matters.
	/// </summary>
	public Queue<bool> ismovingPet = new Queue<bool>();
	public Renderer heal;
	public Renderer[] levelUp;
	public Renderer[] magic;
	public Renderer animationRe;
	public SpriteRenderer foot;
	public SpriteRenderer fire;
	private Coroutine petCorLeftRight;
	private Coroutine petCorUpDown;
	/// <summary>
	/// Pending startMovePet coroutines per axis, kept so that a PetToX swap on the same axis can
	/// cancel them.
	/// </summary>
	private Queue<Coroutine> petCorLeftRightMove = new Queue<Coroutine>();
	private Queue<Coroutine> petCorUpDownMove = new Queue<Coroutine>();
	private Coroutine moveCor;
	/// <summary>
	/// The pet's grid row, used only for its sorting order.
	/// </summary>
	private int petY = 0;
	
	public void Move(Direction dir, Vector3 targetpos)
	{
		if (!this.gameObject.activeInHierarchy)
			return;

		// Only one slide may run, so a new Move cancels the slide still under way.
		if (moveCor != null)
			StopCoroutine (moveCor);
		this.targetpos = targetpos;
		currentdir = dir;
		bool petNo=false;
		bool petYes=false;
	
		// petNo marks a turn at right angles to the side the pet is on.
		if (dir == Direction.LEFT || dir == Direction.RIGHT) {
			if (currentPetdir == Direction.UP || currentPetdir == Direction.DOWN) {
				petNo = true;
			}
		}
		if (dir == Direction.UP || dir == Direction.DOWN) {
			if (currentPetdir == Direction.LEFT || currentPetdir == Direction.RIGHT) {
				petNo = true;
			}
		}
		// petYes marks a step toward the pet's side, which makes the pet swap to the opposite
		// side.
		if ((dir == Direction.LEFT && currentPetdir == Direction.LEFT) || (dir == Direction.RIGHT && currentPetdir == Direction.RIGHT)){
			petYes = true;
			if (PlayerPrefs.GetInt ("devildom_pet", -1) != -1) {
				petRender.GetComponent<Animator> ().SetBool ("run", true);
				
				if (dir == Direction.LEFT) {//向右移动
					// A stopped coroutine never reaches its own Dequeue, so its ismovingPet entry
					// is removed here.
					if (petCorLeftRight != null) {
						StopCoroutine (petCorLeftRight);
						ismovingPet.Dequeue ();
					}
					petCorLeftRight = StartCoroutine (PetToRight ());
				}
				else {
					if (petCorLeftRight != null) {
						StopCoroutine (petCorLeftRight);
						ismovingPet.Dequeue ();
					}
					petCorLeftRight = StartCoroutine (PetToLeft ());
				}
			}
		}
		if ((dir == Direction.UP && currentPetdir == Direction.UP) || (dir == Direction.DOWN && currentPetdir == Direction.DOWN)) {
			petYes = true;
			if (PlayerPrefs.GetInt ("devildom_pet", -1) != -1) {
				petRender.GetComponent<Animator> ().SetBool ("run", true);
				if (dir == Direction.UP) {

					if (petCorUpDown != null) {
						StopCoroutine (petCorUpDown);
						ismovingPet.Dequeue ();
					}
					petCorUpDown = StartCoroutine (PetToDown ());
				}
				else {
					if (petCorUpDown != null) {
						StopCoroutine (petCorUpDown);
						ismovingPet.Dequeue ();
					}
					petCorUpDown = StartCoroutine (PetToUp ());
				}
			}
		}
		switch (currentdir)
		{
		case Direction.LEFT:
			// The sprite faces left at scale x = 1 and is mirrored with x = -1 for right. Super
			// mode enlarges it 1.4 times.
			transform.localScale = new Vector3(1f, 1f) * ((GameManager.Instance.isSuper)?1.4f:1f);
			break;
		case Direction.RIGHT:
			transform.localScale = new Vector3(-1f, 1f) * ((GameManager.Instance.isSuper)?1.4f:1f);
			break;
		}

		animationRe.GetComponent<Animator> ().SetBool ("run", true);
		moveCor = StartCoroutine (startMove((Vector2)targetpos));

		// The pet does not take its one-step move when it is swapping sides or when no pet is
		// stored (-1).
		if (petYes || PlayerPrefs.GetInt ("devildom_pet", -1) == -1)
			return;
		// Moving away from the pet, e.g. going RIGHT with the pet on LEFT: the pet follows one
		// cell RIGHT and stays on the LEFT side.
		if (!petNo) {
			switch (currentdir) {
			case Direction.UP:					
				petCorUpDownMove.Enqueue (StartCoroutine (startMovePet (currentdir)));
			break;
			case Direction.DOWN:
				petCorUpDownMove.Enqueue (StartCoroutine (startMovePet (currentdir)));
			break;
			case Direction.LEFT:
				petCorLeftRightMove.Enqueue (StartCoroutine (startMovePet (currentdir)));
			break;
			case Direction.RIGHT:
				petCorLeftRightMove.Enqueue (StartCoroutine (startMovePet (currentdir)));
				break;

			}
		} else {
			// On a turn the pet first steps opposite its side, into the player's old cell: a pet
			// on LEFT steps RIGHT. Then it is recorded as trailing behind the new direction.
			if (currentPetdir != currentdir) {
				switch (currentPetdir) {
				case Direction.UP:
					petCorUpDownMove.Enqueue (StartCoroutine (startMovePet (Direction.DOWN)));
					break;
				case Direction.DOWN:
					petCorUpDownMove.Enqueue (StartCoroutine (startMovePet (Direction.UP)));
					break;
				case Direction.LEFT:
					petCorLeftRightMove.Enqueue (StartCoroutine (startMovePet (Direction.RIGHT)));
					break;
				case Direction.RIGHT:
					petCorLeftRightMove.Enqueue (StartCoroutine (startMovePet (Direction.LEFT)));
					break;				
				}
			}
			switch (currentdir) {
			case Direction.UP:
				currentPetdir = Direction.DOWN;
				break;
			case Direction.DOWN:
				currentPetdir = Direction.UP;
				break;
			case Direction.LEFT:
				currentPetdir = Direction.RIGHT;
				break;
			case Direction.RIGHT:
				currentPetdir = Direction.LEFT;
				break;
			}

		}
	}

	IEnumerator PetToUp(){
		ismovingPet.Enqueue (true);
		petY++;
		// The pet takes the player's layering formula with offset 4. Row 3 gives 500 - 30 + 4 =
		// 474.
		petRender.sortingOrder=500-petY*10+4;
		currentPetdir = Direction.UP;
		// The +8 matches the vertical offset from PetReSet. The target reads the live player
		// position, so it moves while the player slides.
		while (pet.position.y < transform.position.y + DataConst.ONE_STEP + 8) {
			pet.position += Vector3.up * Time.deltaTime * 175;
			yield return new WaitForFixedUpdate();
		}
		// Once the pet has swapped sides, queued one-step follows on this axis are out of date.
		// Each one is stopped and its ismovingPet entry removed.
		if (petCorUpDownMove.Count > 0) {
			foreach(Coroutine temp in petCorUpDownMove)
			{
				StopCoroutine (temp);
				ismovingPet.Dequeue ();
			}
			petCorUpDownMove.Clear ();
		}
		petCorUpDown = null;
		ismovingPet.Dequeue ();
		if (ismovingPet.Count == 0)
			petRender.GetComponent<Animator> ().SetBool ("run", false);
	}

	IEnumerator PetToDown(){
		ismovingPet.Enqueue (true);
		currentPetdir = Direction.DOWN;
		while(pet.position.y > transform.position.y-DataConst.ONE_STEP+8){
			pet.position -= Vector3.up * Time.deltaTime * 175;
			yield return new WaitForFixedUpdate();
		}
		if (petCorUpDownMove.Count > 0) {
			foreach(Coroutine temp in petCorUpDownMove)
			{
				StopCoroutine (temp);
				ismovingPet.Dequeue ();
			}
			petCorUpDownMove.Clear ();
		}
		// Going down, petY and the sorting order change only on arrival. PetToUp changes them
		// before it moves.
		petY--;
		petRender.sortingOrder=500-petY*10+4;
		petCorUpDown = null;
		ismovingPet.Dequeue ();
		if (ismovingPet.Count == 0)
			petRender.GetComponent<Animator> ().SetBool ("run", false);
	}

	IEnumerator PetToLeft(){
		ismovingPet.Enqueue (true);
		currentPetdir = Direction.LEFT;
		while (pet.position.x > transform.position.x - DataConst.ONE_STEP) {
			pet.position += Vector3.left * Time.deltaTime * 175;
			yield return new WaitForFixedUpdate();
		}
		// Pet 9 uses a smaller scale. The negative x mirrors the sprite.
		if(PlayerPrefs.GetInt("devildom_pet") == 9)
			pet.localScale = new Vector2(-1.7f, 1.7f);
		else
			pet.localScale =new Vector2(-2,2);
		if (petCorLeftRightMove.Count > 0) {
			foreach(Coroutine temp in petCorLeftRightMove)
			{
				StopCoroutine (temp);
				ismovingPet.Dequeue ();
			}
			petCorLeftRightMove.Clear ();
		}
		petCorLeftRight = null;
		ismovingPet.Dequeue ();
		if (ismovingPet.Count == 0)
			petRender.GetComponent<Animator> ().SetBool ("run", false);
	}

	IEnumerator PetToRight(){
		ismovingPet.Enqueue (true);
		currentPetdir = Direction.RIGHT;
		while (pet.position.x < transform.position.x + DataConst.ONE_STEP) {
			pet.position -= Vector3.left * Time.deltaTime *175;
			yield return new WaitForFixedUpdate();
		}
		if(PlayerPrefs.GetInt("devildom_pet") == 9)
			pet.localScale =new Vector2(1.5f, 1.5f);
		else
			pet.localScale = new Vector2(2,2);
		if (petCorLeftRightMove.Count > 0) {
			foreach(Coroutine temp in petCorLeftRightMove)
			{
				StopCoroutine (temp);
				ismovingPet.Dequeue ();
			}
			petCorLeftRightMove.Clear ();
		}
		petCorLeftRight = null;
		ismovingPet.Dequeue ();
		if (ismovingPet.Count == 0)
			petRender.GetComponent<Animator> ().SetBool ("run", false);
	}
    
	/// <summary>
	/// Turns the player to face left or right without moving. UP and DOWN leave the scale as it is.
	/// </summary>
	public void ChangeDir(Direction dir)
	{
		currentdir = dir;
		switch (currentdir)
		{
		case Direction.LEFT:
			transform.localScale = new Vector3(1f, 1f) * ((GameManager.Instance.isSuper)?1.4f:1f);
			break;
		case Direction.RIGHT:
			transform.localScale = new Vector3(-1f, 1f) * ((GameManager.Instance.isSuper)?1.4f:1f);
			break;
		}
	}
    
	/// <summary>
	/// Teleports to a grid cell: it sets both positions, layers every renderer for that row and
	/// cancels all movement.
	/// </summary>
	public void Move(Vector3 pos)
	{
		targetpos = pos;
		position = pos;
		// Offsets layer the parts within a row: foot, fire and levelUp 4, body 5, weapons 6, magic
		// and heal 7. Rows sit 10 apart, so at y = 3 the body is 475 and the weapons 476.
		animationRe.sortingOrder = 500 - (int)position.y * 10 + 5;
		weaponRenderer.sortingOrder = 500 - (int)position.y * 10 + 6;
		foot.sortingOrder = 500- (int)position.y * 10 + 4;
		gungRenderer.sortingOrder = 500 - (int)position.y * 10 + 6;
		gungRenderer2.sortingOrder = 500 - (int)position.y * 10 + 6;
		fire.sortingOrder = 500 - (int)position.y * 10 + 4;
		for (int i = 0; i < levelUp.Length; i++) {
			levelUp[i].sortingOrder = 500- (int)position.y * 10 + 4;
		}
		for (int i = 0; i < magic.Length; i++) {
			magic[i].sortingOrder = 500 - (int)position.y * 10 + 7;
		}
		heal.sortingOrder = 500 - (int)position.y * 10 + 7;
		this.transform.position = unitToWorld(pos);

		ismoving = false; 	
		// StopAllCoroutines also kills the pet coroutines before they can dequeue, so their queues
		// and handles are cleared by hand below.
		this.StopAllCoroutines();
		petCorLeftRightMove.Clear ();
		petCorUpDownMove.Clear ();
		petCorLeftRight = petCorUpDown = null;
		// After a teleport the player faces right.
		this.transform.localScale = new Vector3(-1f, 1f) * ((GameManager.Instance.isSuper)?1.4f:1f);
		PetReSet ();
		ismovingPet.Clear ();
	}
	public void PetReSet(){
		petY = (int)position.y;
		currentPetdir = Direction.LEFT;
		petRender.sortingOrder=500-(int)position.y*10+4;
		// Places the pet one step left of the player and 8 units higher, matching the offsets
		// PetToUp and PetToDown aim for.
		pet.position = transform.position - new Vector3 (DataConst.ONE_STEP, -8, 0);
		if(PlayerPrefs.GetInt("devildom_pet") == 9)
			pet.localScale = new Vector2(-1.7f, 1.7f);
		else
			pet.localScale = new Vector2(-2,2);
	}
	Vector3 unitToWorld(Vector3 unitpos)
	{
		// Cell (x, y) maps to (x·ONE_STEP, y·ONE_STEP − TUNING_BY_PIVOT). z is 0.
		return new Vector3(unitpos.x * DataConst.ONE_STEP, unitpos.y * DataConst.ONE_STEP-DataConst.TUNING_BY_PIVOT);
	}
    
	IEnumerator startMovePet(Direction dir)
	{
		ismovingPet.Enqueue (true);
		// Unity runs the coroutine up to this first yield during StartCoroutine, so the
		// ismovingPet entry exists before any caller can stop it. The 0.3 s wait makes the pet
		// trail the player.
		yield return new WaitForSeconds(0.3f);
		float distance = 0;
		petRender.GetComponent<Animator> ().SetBool ("run", true);
		switch (dir) {		

		case Direction.UP:
			petY++;
			petRender.sortingOrder=500-petY*10+4;
			while (distance < DataConst.ONE_STEP) {
				distance += Time.deltaTime * 175;
				pet.position += Vector3.up * Time.deltaTime * 175;
				yield return new WaitForFixedUpdate ();
			}
			// The loop stops on the first frame that reaches ONE_STEP. The overshoot is taken
			// back, so if distance ends at ONE_STEP + 2 the pet is pulled back 2 units.
			pet.position -= Vector3.up * (distance - DataConst.ONE_STEP);
			break;
		case Direction.DOWN:
			petY--;
			while (distance < DataConst.ONE_STEP) {
				distance += Time.deltaTime * 175;
				pet.position -= Vector3.up * Time.deltaTime * 175;
				yield return new WaitForFixedUpdate ();
			}
			pet.position += Vector3.up * (distance - DataConst.ONE_STEP);
			break;
		case Direction.LEFT:
			// Horizontal steps flip the pet to face its direction of travel, with pet 9 again at
			// its own scale.
			if(PlayerPrefs.GetInt("devildom_pet") == 9)
				pet.localScale = new Vector2(1.5f, 1.5f);
			else
				pet.localScale =new Vector2(2,2);
			while (distance < DataConst.ONE_STEP) {
				distance += Time.deltaTime * 175;
				pet.position += Vector3.left * Time.deltaTime * 175;
				yield return new WaitForFixedUpdate ();
			}
			pet.position -= Vector3.left * (distance - DataConst.ONE_STEP);
			break;
		case Direction.RIGHT:
			if(PlayerPrefs.GetInt("devildom_pet") == 9)
				pet.localScale = new Vector2(-1.7f, 1.7f);
			else
				pet.localScale = new Vector2(-2,2);
			while (distance < DataConst.ONE_STEP) {
				distance += Time.deltaTime * 175;
				pet.position -= Vector3.left * Time.deltaTime * 175;
				yield return new WaitForFixedUpdate ();
			}
			pet.position += Vector3.left * (distance - DataConst.ONE_STEP);
			break;
		}
		petRender.sortingOrder=500-petY*10+4;
		// After a vertical step the pet turns to match the player's current left or right facing.
		if (dir == Direction.UP || dir == Direction.DOWN) {
			switch (currentdir) {
			case Direction.UP:
				break;
			case Direction.DOWN:
				break;
			case Direction.LEFT:
				if(PlayerPrefs.GetInt("devildom_pet") == 9)
					pet.localScale = new Vector2(1.5f, 1.5f);
				else
					pet.localScale = new Vector2(2,2);
				break;
			case Direction.RIGHT:
				if(PlayerPrefs.GetInt("devildom_pet") == 9)
					pet.localScale = new Vector2(-1.7f, 1.7f);
				else
					pet.localScale = new Vector2(-2,2);
				break;
			}
		}
		// Removes the oldest handle on this axis. That handle is this coroutine's own when moves
		// on the axis finish in the order they started.
		switch (dir) {
		case Direction.UP:
			petCorUpDownMove.Dequeue();
			break;
		case Direction.DOWN:
			petCorUpDownMove.Dequeue ();
			break;
		case Direction.LEFT:
			petCorLeftRightMove.Dequeue ();
			break;
		case Direction.RIGHT:
			petCorLeftRightMove.Dequeue ();
			break;
		}
		ismovingPet.Dequeue ();
		if(ismovingPet.Count == 0)
			petRender.GetComponent<Animator>().SetBool("run", false);
    }
    
	IEnumerator startMove(Vector2 targetpos)
	{
		
		ismoving = true;
		// Moving down applies the target row's higher sorting order at once. Moving up keeps the
		// old order until arrival, in the block after the loop.
		if (currentdir == Direction.DOWN) {
			animationRe.GetComponent<Animator> ().GetComponent<Renderer> ().sortingOrder = 500 - (int)targetpos.y * 10 + 5;
			foot.sortingOrder = 500 - (int)targetpos.y * 10 + 4;
			weaponRenderer.sortingOrder = 500 - (int)targetpos.y * 10 + 6;
			gungRenderer.sortingOrder = 500 - (int)targetpos.y * 10 + 6;
			gungRenderer2.sortingOrder = 500 - (int)targetpos.y * 10 + 6;
			fire.sortingOrder=500-(int)targetpos.y*10+4;
		}
		
		int framTemp = 0;
		while (true)
		{
			// While paused the loop keeps yielding but does not advance or check arrival.
			if (!GameManager.Instance.ispause)
			{
				// Moves are one cell along an axis, so this is a unit vector, e.g. (0, 1) for UP.
				Vector2 dir = (targetpos - position).normalized;
				if (currentdir == Direction.UP)
				{
					// Arrival is detected once the body passes the target's world coordinate. It
					// then snaps exactly to the cell and updates position.
					if (transform.position.y > targetpos.y * DataConst.ONE_STEP - DataConst.TUNING_BY_PIVOT)
					{
						transform.position = targetpos * DataConst.ONE_STEP - new Vector2(0, DataConst.TUNING_BY_PIVOT);
						position = targetpos;
						break;
					}
				}
				else if (currentdir == Direction.DOWN)
				{
					if (transform.position.y < targetpos.y * DataConst.ONE_STEP - DataConst.TUNING_BY_PIVOT)
					{
						transform.position = targetpos * DataConst.ONE_STEP - new Vector2(0, DataConst.TUNING_BY_PIVOT);
						position = targetpos;
						break;
					}
				}
				else if (currentdir == Direction.LEFT)
				{
					if (transform.position.x < targetpos.x * DataConst.ONE_STEP)
					{
						transform.position = targetpos * DataConst.ONE_STEP - new Vector2(0, DataConst.TUNING_BY_PIVOT);
						position = targetpos;
						break;
					}
				}
				else if (currentdir == Direction.RIGHT)
				{
					if (transform.position.x > targetpos.x * DataConst.ONE_STEP)
					{                        
						transform.position = targetpos * DataConst.ONE_STEP - new Vector2(0, DataConst.TUNING_BY_PIVOT);
						position = targetpos;
						break;
					}
				}
				framTemp++;
				// Speed is 180 world units per second, applied once per FixedUpdate wait.
				transform.position += ((Vector3)dir) * Time.deltaTime * 180;
			}
            
			// When Fail1 is shown the slide stops through its own moveCor handle. The code after
			// the loop does not run, so ismoving stays true.
			if (GameManager.Instance.Fail1.activeSelf)
			{
				if (moveCor != null)
					StopCoroutine (moveCor);
			}
			yield return new WaitForFixedUpdate();
		}
		// Re-layers every part for the row just reached.
		animationRe.GetComponent<Animator> ().GetComponent<Renderer> ().sortingOrder = 500 - (int)position.y * 10 + 5;
		foot.sortingOrder = 500- (int)position.y * 10 + 4 ;
		weaponRenderer.sortingOrder = 500 - (int)position.y * 10 + 6;
		gungRenderer.sortingOrder = 500 - (int)position.y * 10 + 6;
		gungRenderer2.sortingOrder = 500 - (int)position.y * 10 + 6;
		fire.sortingOrder=500-(int)position.y*10+4;
		for (int i = 0; i < levelUp.Length; i++) {
			levelUp[i].sortingOrder = 500 - (int)position.y * 10 + 4;
		}
		for (int i = 0; i < magic.Length; i++) {
			magic[i].sortingOrder = 500 - (int)position.y * 10 + 7;
		}
		heal.sortingOrder = 500 - (int)position.y * 10 + 7;
		ismoving = false;
		MapManager.Instance.RefreshByPlayer(targetpos);
		// The run animation turns off 0.05 s after arrival.
		yield return new WaitForSeconds(0.05f);
		animationRe.GetComponent<Animator>().SetBool("run", false);
	}

	/// <summary>
	/// Showing brings the body back at once and the weapons and pet 0.4 s later through
	/// ShowWeaponIE. Hiding turns everything off, pet included.
	/// </summary>
	public void SetPlayer(bool flag){
		animationRe.gameObject.SetActive (flag);

		if (flag) {
			StartCoroutine (ShowWeaponIE ());
			GetComponentInChildren<Animator>().SetBool("super", GameManager.Instance.isSuper);
		}
		else {
			weaponRenderer.gameObject.SetActive (false);
			foot.enabled=false;
			gungRenderer.gameObject.SetActive (false);
			gungRenderer2.gameObject.SetActive (false);
			petRender.gameObject.SetActive (false);
			fire.gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// Also cancels the current slide, which leaves ismoving and the run animation as they were.
	/// </summary>
	public void HideWeapon(){
		if (moveCor != null)
			StopCoroutine (moveCor);
		foot.enabled = false;
		weaponRenderer.gameObject.SetActive (false);
		gungRenderer.gameObject.SetActive (false);
		gungRenderer2.gameObject.SetActive (false);
		fire.gameObject.SetActive (false);

	}
	public IEnumerator ShowWeaponIE(){
		yield return new WaitForSeconds (0.4f);
		ShowWeapon (true);
	}
	/// <summary>
	/// The pet appears only when one is stored and hasPetShowUp is true. Fire and its UI follow
	/// isSuper.
	/// </summary>
	public void ShowWeapon(bool hasPetShowUp){
		gungRenderer.gameObject.SetActive (true);
		gungRenderer2.gameObject.SetActive (true);
		if (PlayerPrefs.GetInt ("devildom_pet", -1) != -1&&hasPetShowUp) {
			petRender.gameObject.SetActive (true);
			AudioManager.Instance.PlayEffectMusic ("ShowUp");
		}
		weaponRenderer.gameObject.SetActive (true);
		foot.enabled = true;
		if(GameManager.Instance.isSuper){
			fire.gameObject.SetActive(true);
			GameManager.Instance.fireUI.SetActive (true);
		}
		else{ 
			fire.gameObject.SetActive(false);
			GameManager.Instance.fireUI.SetActive (false);
		}
	}
}
}
