using UnityEngine;

public class TweenScale : MonoBehaviour {
	public float speed = 1;
	public bool loop = false;
	public bool once = false;
	public float start;
	public float to;
	private bool top = false;
	void Start () {
		
	}

	void Update () {
		if(once){
			
			if(transform.localScale.x < to){
				float chavalue = to - start;
				transform.localScale = 
					new Vector3(transform.localScale.x + chavalue* Time.deltaTime* 10 * speed ,
						transform.localScale.y + chavalue * Time.deltaTime * 10 * speed,1);
			}
			return;
		}
		if(!top){
			float chavalue = to - start;
			transform.localScale = 
				new Vector3(transform.localScale.x + chavalue* Time.deltaTime* 10 * speed ,
					transform.localScale.y + chavalue * Time.deltaTime * 10 * speed,1);
			if(transform.localScale.x >= to){
				top = true;
			}
		}else{
			float chavalue = to - start;
			transform.localScale = 
				new Vector3(transform.localScale.x - chavalue* Time.deltaTime * 10 * speed,
					transform.localScale.y - chavalue * Time.deltaTime * 10* speed,1);
			if(transform.localScale.x <= start){
				if(loop){
					top = false;
				}else{
					Destroy(this);
				}
			}
		}
	}
}
