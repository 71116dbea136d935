/*
 * At start, makes loopCnt copies of targetObj under its parent, named from objName with {0}
 * replaced by 1, 2 and so on, and placed dx, dy apart from its position. It then destroys
 * targetObj.
 */
using UnityEngine;

public class ToolOnHierarchy : MonoBehaviour {
	public GameObject targetObj;
	public string objName;
	public int loopCnt;
	public float dx;
	public float dy;

	// Use this for initialization
	void Start () {
		for( int idx = 0;idx < loopCnt;idx ++ ){
			GameObject temp = GameObject.Instantiate( targetObj );
			temp.name = objName.Replace("{0}",""+(idx+1));
			temp.transform.SetParent( targetObj.transform.parent );
			temp.transform.localPosition = targetObj.transform.localPosition + new Vector3( dx * idx,dy * idx,0 );
			temp.transform.localScale = targetObj.transform.localScale;
		}
		Destroy( targetObj );
	}
}
