/*
 * Handles the two messages that Canvas-targeted buttons send: OnBackView hides the popup that
 * holds the sender, and OnCharaPopup stores the chosen chara in SystemManager.bind and reopens
 * CharaPopupView.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SylaRiaFramework;

/// <summary>
/// キャンバスView.
/// </summary>
public class CanvasView : MonoBehaviour, IRecieverMessage
{
    #region "call"
    /// <summary>
    /// View開閉
    /// </summary>
    public void OnRecieve(string callFuncName, GameObject sender, string param)
    {
        Debug.Log("OnRecieve :" + callFuncName);
        if (callFuncName == "OnBackView")
        {
            Transform view = sender.transform;
            // Climbs to the ancestor that is a direct child of Canvas, so
            // Canvas/BoostView/Bt_Close reaches BoostView; a sender outside Canvas hides nothing.
            while (view.parent != null && view.parent != transform)
            {
                view = view.parent;
            }
            if (view.parent == transform)
            {
                view.gameObject.SetActive(false);
            }
        }
        if (callFuncName == "OnCharaPopup")
        {
            int selectNum = 0;
            int.TryParse(param, out selectNum);
            SystemManager.instance.bind["selectNum"] = selectNum;
            SystemManager.instance.bind["charaEvo"] = App.JudgeCharaEvo(selectNum - 1);
            GameObject popup = transform.FindDeep("CharaPopupView");
            popup.SetActive(false);
            popup.SetActive(true);
        }
    }
    #endregion
}
