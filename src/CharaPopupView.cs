/*
 * Shows details for one selected character and lets the user share its image to Twitter or
 * Facebook. Both OnEnable and OnRecieve read the character number and evolution stage from
 * SystemManager's bind table, so those entries must be set before the popup is shown or a message
 * arrives. On every show, OnEnable loads the picture chara_popup/{number}_{evo} and fills name,
 * level, description and rate from App's arrays. The share handlers point at the same number_evo
 * PNG under persistentDataPath.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SylaRiaFramework;

/// <summary>
/// キャラポップアップView.
/// </summary>
public class CharaPopupView : MonoBehaviour, IRecieverMessage
{
    private GameObject Img_Chara;
    private Image uiImg_Chara;
    private Text uiText_Title;
    private Text uiText_Detail;
    private Text uiText_Param;

    #region "call"
    /// <summary>
    /// バナー押下
    /// </summary>
    public void OnRecieve(string callFuncName, GameObject sender, string param)
    {
        Debug.Log("OnRecieve :" + callFuncName);
        // Both values are unboxed as int, so a missing key or a value of another type throws
        // before any branch runs.
        int selectNum = (int)SystemManager.instance.bind["selectNum"];
        int charaEvo = (int)SystemManager.instance.bind["charaEvo"];
        if (callFuncName == "OnTwitter")
        {
            SNSManager.instance.PostToTwitter(Server.GetBind("share_text_jp"),
                Server.GetBind("share_url"),
                Application.persistentDataPath + "/chara_popup/" + selectNum + "_" + charaEvo + ".png");
        }
        if (callFuncName == "OnFacebook")
        {
            SNSManager.instance.PostToFacebook(Server.GetBind("share_text_jp"),
                Server.GetBind("share_url"),
                Application.persistentDataPath + "/chara_popup/" + selectNum + "_" + charaEvo + ".png");
        }
    }
    #endregion

    /// <summary>
    /// 表示時の割り振り
    /// </summary>
    void OnEnable()
    {
        // OnEnable runs on every show, so each reference is looked up only the first time and
        // reused afterwards.
        if (Img_Chara == null)
        {
            Img_Chara = transform.FindDeep("Img_Chara").gameObject;
        }
        if (uiImg_Chara == null)
        {
            uiImg_Chara = transform.FindDeep("Img_Chara").GetComponent<Image>();
        }
        if (uiText_Title == null)
        {
            uiText_Title = transform.FindDeep("Text_Title").GetComponent<Text>();
        }
        if (uiText_Detail == null)
        {
            uiText_Detail = transform.FindDeep("Text_Detail").GetComponent<Text>();
        }
        if (uiText_Param == null)
        {
            uiText_Param = transform.FindDeep("Text_Param").GetComponent<Text>();
        }

        int selectNum = (int)SystemManager.instance.bind["selectNum"];
        int charaEvo = (int)SystemManager.instance.bind["charaEvo"];
        // The path is set before Load so the component fetches this character's picture; number 2
        // at stage 3 gives chara_popup/2_3.
        Img_Chara.GetComponent<ImageSetterAfterLoading>().path = "chara_popup/" + selectNum + "_" + charaEvo;
        Img_Chara.GetComponent<ImageSetterAfterLoading>().Load();

        // selectNum is 1-based while App.chara and App.charaNum are 0-based, hence the minus one;
        // names are pipe-separated per evolution stage, so stage 2 of "A|B|C" shows B.
        string[] charaName = App.chara[selectNum - 1][(int)ServerData.CHARANAME].Split('|');
        long charaLEVEL = App.charaNum[selectNum - 1];
        uiText_Title.text = charaName[charaEvo - 1] + " lv." + charaLEVEL;
        uiText_Detail.text = App.Rep(App.chara[selectNum - 1][(int)ServerData.CHARADETAIL]);
        // Character 1 is the tap character, so it shows touchPower per tap; every other character
        // shows its per-second speed.
        if (selectNum == 1)
        {
            //touch
            uiText_Param.text = App.DecimalRep(App.touchPower, 10) + " メートル/タップ";
        }
        else
        {
            uiText_Param.text = App.DecimalRep(App.charaSpeed[selectNum - 1], 10) + " メートル/秒";
        }
    }
}
