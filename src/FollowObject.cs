/*
 * Keeps this object at a fixed x/y offset from a followed object while keeping its own z, and
 * keeps it as the last child of a parent object. Either object, if not assigned, is looked up by
 * name each frame until found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SylaRiaFramework;

public class FollowObject : MonoBehaviour
{
	[SerializeField]
	GameObject followObj = null;

	[SerializeField]
	GameObject followParent = null;

	//目的オブジェクトの位置
	[SerializeField]
	public Vector3 relativePos;

	//目的オブジェクト検索用
	[SerializeField]
	public string followObjpath = string.Empty;

	[SerializeField]
	public string followParentpath = string.Empty;
	// Update is called once per frame

	void Update()
	{
		if(followObj != null)
		{
			transform.position = new Vector3 (followObj.transform.position.x + relativePos.x, followObj.transform.position.y + relativePos.y, transform.position.z);
		}
		else
		{
			followObj = GameObject.Find(followObjpath);
		}

		if(followParent != null)
		{
			// Re-parenting and moving to last sibling repeat every frame, so it stays last among
			// its siblings even when others are added.
			transform.SetParent(followParent.transform);
			transform.SetAsLastSibling();
		}
		else
		{
			followParent = GameObject.Find(followParentpath);
			// Nothing is re-parented until an object is found under followParentpath.
			if(followParent == null) return;
			transform.SetParent(followParent.transform);
			transform.SetAsLastSibling();
		}
	}
}
