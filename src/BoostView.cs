/*
 * Shows the boost popup, where four buttons each buy a timed boost paid in chips. Start labels the
 * buttons from localized text and pulls server state once. Update then enables each button only
 * while User.chip covers that boost's localized cost. A buy message reaches OnRecieve, which takes
 * the boost ID from the sender's name. CostCheckOnBoostPopup then pulls from the server, deducts
 * the cost, pushes and pulls again before reporting through its callback. On success the boost's
 * duration and multiplier are written into App and the Canvas is asked to go back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SylaRiaFramework;

/// <summary>
/// ブーストView.
/// </summary>
public class BoostView : MonoBehaviour, IRecieverMessage
{
    private Button[] uiBt_Boost;
    private Text uiText_Title;
    private Text uiText_Detail;

    private void Start()
    {
        // Buttons are named Bt_Free_1 to Bt_Free_4 but stored at indices 0 to 3, so boost i lives
        // at uiBt_Boost[i - 1] here and in Update.
        uiBt_Boost = new Button[4];
        for (int i = 1; i < 5; i++)
        {
            GameObject go = transform.FindDeep("Bt_Free_" + i).gameObject;
            uiBt_Boost[i - 1] = go.GetComponent<Button>();

            Text uiBt_Text_In = go.FindDeep("Text_In").GetComponent<Text>();
            Text uiBt_Text_Out = go.FindDeep("Text_Out").GetComponent<Text>();
            uiBt_Text_In.text = App.GetLang("boost_popup_coin_get_mes_" + i);
            uiBt_Text_Out.text = App.GetLang("boost_popup_out_buy_mes_" + i);
        }

        uiText_Title = transform.FindDeep("Text_Title").GetComponent<Text>();
        uiText_Title.text = App.GetLang("boost_popup_title");

        uiText_Detail = transform.FindDeep("Text_Detail").GetComponent<Text>();
        uiText_Detail.text = App.GetLang("boost_popup_detail");

        // Pulls server data into local state so User.chip is current before Update starts gating
        // the buttons.
        StartCoroutine(ServerManager.instance.ServerToLocal(false));
    }

    private void Update()
    {
        for (int i = 1; i < 5; i++)
        {
            int cost = 0;
            // If the cost text doesn't parse, TryParse leaves cost at 0, and the button is enabled
            // whenever chip is at least 0.
            int.TryParse(App.GetLang("boost_popup_cost_" + i), out cost);
            if (User.chip >= cost)
            {
                uiBt_Boost[i - 1].interactable = true;
            }
            else
            {
                uiBt_Boost[i - 1].interactable = false;
            }
        }
        // The detail text is rewritten every frame, so a change in App.GetLang's result shows
        // without reopening the popup.
        uiText_Detail.text = App.GetLang("boost_popup_detail");
    }

    #region "call"
    /// <summary>
    /// boost押下
    /// </summary>
    public void OnRecieve(string callFuncName, GameObject sender, string param)
    {
        Debug.Log("OnRecieve :" + callFuncName);
        if (callFuncName == "OnBoostBuy")
        {
            // Expects sender names like Bt_Free_3, whose third underscore-separated part is the
            // boost ID, so that name gives buyID 3 and the key boost_popup_cost_3; a name with
            // fewer than three parts throws IndexOutOfRangeException.
            string[] splitStr = sender.name.Split('_');
            int buyID = 0;
            int cost = 0;
            int.TryParse(splitStr[2], out buyID);
            int.TryParse(App.GetLang("boost_popup_cost_" + buyID), out cost);
            StartCoroutine(CostCheckOnBoostPopup(cost, buyID, (res) =>
            {
                if (res)
                {
                    SoundManager.instance.Play("se/ok.wav", false);
                    // Duration and multiplier come from localized strings keyed by the same ID,
                    // and isUpdatedCharaSpeed is reset as PartyView does after changing a speed.
                    float.TryParse(App.GetLang("boost_popup_sec_" + buyID), out App.boostTimer);
                    decimal.TryParse(App.GetLang("boost_popup_dps_" + buyID), out App.prodBoostSpeed);
                    App.isUpdatedCharaSpeed = false;
                    // Sends OnBackView to the Canvas's IRecieverMessage handler with this popup as
                    // sender.
                    ExecuteEvents.Execute<IRecieverMessage>(
                        target: GameObject.Find("Canvas"),
                        eventData: null,
                        functor: (recieveTarget, y) => recieveTarget.OnRecieve("OnBackView", gameObject, string.Empty)
                    );
                }

            }));
        }
    }
    #endregion

    /// <summary>
    /// boost押下通信
    /// </summary>
    private IEnumerator CostCheckOnBoostPopup(int cost, int bt_buyID, Action<bool> callback)
    {
        // Refreshes chips from the server first so the balance check uses server state rather than
        // a stale local value.
        yield return StartCoroutine(ServerManager.instance.ServerToLocal(false));
        if (User.chip >= cost)
        {
            User.chip -= cost;
            // The lowered balance is pushed before the second pull, so the callback only runs
            // after both network steps finish.
            yield return StartCoroutine(ServerManager.instance.LocalToServer());
            //コインが引かれたか確認するためにもう一回
            yield return StartCoroutine(ServerManager.instance.ServerToLocal(true));
            callback(true);
        }
        else
        {
            Debug.Log("購入できませんでした." + User.chip + "/" + cost);
            callback(false);
        }
    }
}
