/*
 * Collects handlers for UI events: opening an offer wall, a store review with a one-time reward,
 * sharing text, a link and an icon image, loading a scene, passing a message to a named object,
 * and creating or reusing an object. Each public method reads its settings from the serialized
 * fields, and the Dummy methods do nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SylaRiaFramework;

public class UtilButton : MonoBehaviour
{
    [SerializeField]
    public Transform parent;
    [SerializeField]
    public bool isOverWrite;

    [Header("ForTransScene")]
    [SerializeField]
    public string nextSceneName = string.Empty;
    [Header("ForSendMessage")]
    [SerializeField]
    public string findObjectName = string.Empty;
    [SerializeField]
    public string sendMethod = string.Empty;
    [SerializeField][Multiline(5)]
    public string param = string.Empty;
	[Header("ForCreateObject")]
	[SerializeField]
	public string createObjectName = string.Empty;
	[SerializeField]
	public string resourcePath = string.Empty;
	[SerializeField]
	public Vector3 pos = new Vector3(0,0,0);
	[SerializeField]
	public Vector3 size = new Vector3(1,1,1);

    #region "Dummy"
    public void OnDummy________________()
    {
    }
    #endregion
    #region "Noah"
    public void OnNoah()
    {
        AD_NoahManager.instance.OpenWall();
    }
    #endregion

    #region "Tapjoy"
    public void OnTapjoy()
    {
        if (TapjoyLib.instance == null) return;
        TapjoyLib.instance.GetShowOffers();
    }
    #endregion

    #region "Review"
    public void OnReview()
    {
        StartCoroutine(LateReview());
    }

    /// <summary>
    /// Opens the review link from the server bind, then after one second grants chips once, guarded
    /// by the is_review key in PlayerPrefs.
    /// </summary>
    IEnumerator LateReview()
    {
        Application.OpenURL(Server.GetBind("review_url"));
        yield return new WaitForSeconds(1.0f);
        if(!PlayerPrefs.HasKey("is_review"))
        {
            PlayerPrefs.SetInt("is_review", 1);
            int chip;
            // If reviewPoint is missing or invalid, the default of 10 is granted.
            if(!int.TryParse(Server.GetBind("reviewPoint"),out chip)) chip = 10;
            // The new balance is pushed to the server and then read back, each step awaited before
            // the next.
            User.chip += chip;
            yield return StartCoroutine(ServerManager.instance.LocalToServer(null));
            yield return StartCoroutine(ServerManager.instance.ServerToLocal(true));
        }
    }
    #endregion

    #region "SNS"
    public void OnTapForTwitter(){
        // All three handlers share the same text, link and image path; the image is read as
        // share_icon.png in persistent data.
        SNSManager.instance.PostToTwitter(Server.GetBind("share_text_jp"), Server.GetBind("share_url"), Application.persistentDataPath+"/share_icon.png");
    }
    public void OnTapForFacebook(){
        SNSManager.instance.PostToFacebook(Server.GetBind("share_text_jp"), Server.GetBind("share_url"), Application.persistentDataPath + "/share_icon.png");
    }
    public void OnTapForLine(){
        SNSManager.instance.PostToLINE(Server.GetBind("share_text_jp"), Server.GetBind("share_url"), Application.persistentDataPath + "/share_icon.png");
    }
    #endregion
    #region "Trans"
    public void OnTapForTransScene()
    {
        // Anything after a ? is ignored, so Title?x loads the scene Title.
        string[] buf = nextSceneName.Split('?');
        Application.LoadLevel(buf[0]);
    }
    #endregion
    #region "SendMessage"
    public void OnTapForSendMessage()
    {
        // Finds the object by name and calls OnRecieve on its IRecieverMessage components with
        // sendMethod, this button's object and param.
        ExecuteEvents.Execute<IRecieverMessage>(GameObject.Find(findObjectName), null,
        (recieveTarget, y) => { recieveTarget.OnRecieve(sendMethod,this.gameObject,param); }
        );
    }
    #endregion
    #region "CreateObject"
    public void OnTapForCreateObject()
    {
		GameObject temp = null;
		// With isOverWrite, an existing object named createObjectName is reused instead of
		// creating one.
		if(isOverWrite) temp = GameObject.Find(createObjectName);
		if(temp == null)
		{
			if(resourcePath != string.Empty) temp = Instantiate(Resources.Load(resourcePath)) as GameObject;
			else temp = new GameObject();
		}
		// A resource that is not a GameObject gives null through the cast, and the method returns
		// without changes.
		if(temp == null) return;
		// Only with isOverWrite is the object renamed, so a later tap can find and reuse it.
		if(isOverWrite) temp.name = createObjectName;
		temp.transform.SetParent(parent);
		temp.transform.localPosition = pos;
		temp.transform.localScale = size;
    }
    #endregion
    #region "Dummy"
    public void OnZ__________Dummy(){}
    #endregion
}
