/*
 * Handles the share buttons: OnTwitter and OnFacebook each post the server-bound share text and
 * URL with the image Img/src.png under persistentDataPath; any other message is only logged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SylaRiaFramework;

/// <summary>
/// シェアView.
/// </summary>
public class ShareView : MonoBehaviour, IRecieverMessage
{
    #region "call"
    /// <summary>
    /// バナー押下
    /// </summary>
    public void OnRecieve(string callFuncName, GameObject sender, string param)
    {
        Debug.Log("OnRecieve :" + callFuncName);
        // Both services receive identical text, URL and file path; only the SNSManager method
        // differs.
        if (callFuncName == "OnTwitter")
        {
            SNSManager.instance.PostToTwitter(Server.GetBind("share_text_jp"), Server.GetBind("share_url"), Application.persistentDataPath + "/Img/src.png");
        }
        if (callFuncName == "OnFacebook")
        {
            SNSManager.instance.PostToFacebook(Server.GetBind("share_text_jp"), Server.GetBind("share_url"), Application.persistentDataPath + "/Img/src.png");
        }
    }
    #endregion
}
