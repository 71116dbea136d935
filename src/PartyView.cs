/*
 * Manages the character list, where each direct child named AutoProd_{n} is a row whose buy
 * button, icon and labels are cached by child name at Start. Every frame, Update prices each row
 * with Calc.CostChara and enables its buy button when App.prod covers the price. It also hides
 * rows not yet bought until prod reaches a tenth of the price, and refreshes any row whose
 * App.charaNum level differs from the local snapshot. OnRecieve handles buy presses: it advances
 * the tutorial flag, charges prod through CostCheck and raises the character's level and speed.
 * Row n must match index n of App.chara and App.charaNum.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SylaRiaFramework;

/// <summary>
/// パーティーView.
/// </summary>
public class PartyView : MonoBehaviour, IRecieverMessage
{
    /// <summary>
    /// Snapshot of App.charaNum used to detect level changes made anywhere, so UpdateCharaNum
    /// reruns only for rows that changed.
    /// </summary>
    private int[] charaNum;
    private Dictionary<string, GameObject> AutoProd;
    private Dictionary<string, Text> uiTexts;
    private Dictionary<string, Button> uiButtons;
    private Dictionary<string, Image> uiBt_Chara;
    private Dictionary<string, Text> uiText_Title;
    private Dictionary<string, Text> uiText_Dps;
    private Dictionary<string, Text> uiText_Cost;

    private void Start()
    {
        AutoProd = new Dictionary<string, GameObject>();
        uiTexts = new Dictionary<string, Text>();
        uiButtons = new Dictionary<string, Button>();
        uiBt_Chara = new Dictionary<string, Image>();
        uiText_Title = new Dictionary<string, Text>();
        uiText_Dps = new Dictionary<string, Text>();
        uiText_Cost = new Dictionary<string, Text>();
        // Every direct child becomes a row and is activated; each must contain Text_Cost, Bt_Buy,
        // Bt_Chara, Text_Title and Text_Dps, and uiTexts and uiText_Cost both end up holding the
        // same Text_Cost component.
        foreach (Transform t in transform)
        {
            AutoProd.Add(t.gameObject.name, t.gameObject);
            t.gameObject.SetActive(true);
            uiTexts.Add(t.gameObject.name, t.FindDeep("Text_Cost").GetComponent<Text>());
            uiButtons.Add(t.gameObject.name, t.FindDeep("Bt_Buy").GetComponent<Button>());

            uiBt_Chara.Add(t.gameObject.name, t.FindDeep("Bt_Chara").GetComponent<Image>());
            uiText_Title.Add(t.gameObject.name, t.FindDeep("Text_Title").GetComponent<Text>());
            uiText_Dps.Add(t.gameObject.name, t.FindDeep("Text_Dps").GetComponent<Text>());
            uiText_Cost.Add(t.gameObject.name, t.FindDeep("Text_Cost").GetComponent<Text>());
        }

        // Copies the levels and builds every row once, so labels and speeds are filled before the
        // first Update.
        charaNum = new int[App.charaNum.Length];
        for (int i = 0; i < charaNum.Length; i++)
        {
            charaNum[i] = App.charaNum[i];
            UpdateCharaNum(i);
        }
    }

    private void Update()
    {
        // Loops by row count but looks rows up as AutoProd_{i}, so rows must be named AutoProd_0
        // upward with no gaps.
        for (int i = 0; i < AutoProd.Count; i++)
        {
            decimal val = 0;
            decimal cost = 0;
            decimal.TryParse(App.chara[i][(int)ServerData.CHARACOST], out val);
            decimal.TryParse(App.chara[i][(int)ServerData.CHARACOSTUP], out cost);
            // The price used below is the one Calc.CostChara returns from the base cost, the
            // current level and the row index.
            cost = Calc.CostChara(val, App.charaNum[i], i);
            if (App.prod < cost)
            {
                uiButtons["AutoProd_" + i].interactable = false;
            }
            else
            {
                uiButtons["AutoProd_" + i].interactable = true;
            }

            // Characters already bought always show; one not yet bought appears once prod reaches
            // a tenth of its price, so a price of 500 shows at prod 50.
            if (App.charaNum[i] >= 1)
            {
                AutoProd["AutoProd_" + i].SetActive(true);
            }
            else if (App.prod < cost / 10)
            {
                AutoProd["AutoProd_" + i].SetActive(false);
            }
            else
            {
                AutoProd["AutoProd_" + i].SetActive(true);
            }

            if (charaNum[i] != App.charaNum[i])
            {
                charaNum[i] = App.charaNum[i];
                UpdateCharaNum(i);
            }

            uiTexts["AutoProd_" + i].text = "費用:" + Environment.NewLine + App.DecimalRep(cost, 5) + App.GetLang("prod_unit");
        }
    }

    /// <summary>
    /// Recomputes row n's stat and redraws its icon, title and rate. Row 0 is the tap character,
    /// whose touchPower follows its level. Other rows get a new speed only when owned, so a row at
    /// level 0 keeps whatever speed it already had.
    /// </summary>
    private void UpdateCharaNum(int n)
    {
        App.isUpdatedCharaSpeed = false;
        if (n == 0)
        {
            App.touchPower = Calc.GetTapDamage(App.charaNum[0]);
        }
        else if (charaNum[n] > 0)
        {
            decimal val = 0;
            decimal.TryParse(App.chara[n][(int)ServerData.CHARADAMAGE], out val);
            App.charaSpeed[n] = Calc.GetCharaDamage(n, charaNum[n], val);
            App.isUpdatedCharaSpeed = false;
        }

        // The evolution stage picks both the icon and the name: row 2 at stage 1 loads
        // Image/chara_icon/i03_1 and uses the first pipe-separated name.
        int charaEvo = App.JudgeCharaEvo(n);
        uiBt_Chara["AutoProd_" + n].sprite = Resources.Load<Sprite>(string.Format("Image/chara_icon/i{0:D2}_{1}", n + 1, charaEvo));
        uiBt_Chara["AutoProd_" + n].color = new Color(1, 1, 1, 1);

        string[] charaName = App.chara[n][(int)ServerData.CHARANAME].Split('|');
        long charaLEVEL = App.charaNum[n];
        uiText_Title["AutoProd_" + n].text = charaName[charaEvo - 1] + " lv." + charaLEVEL;
        if (n == 0)
        {
            //touch
            uiText_Dps["AutoProd_" + n].text = App.DecimalRep(App.touchPower, 10) + " メートル/タップ";
        }
        else
        {
            uiText_Dps["AutoProd_" + n].text = App.DecimalRep(App.charaSpeed[n], 10) + " メートル/秒";
        }
    }

    #region "call"
    /// <summary>
    /// キャラ購入
    /// </summary>
    public void OnRecieve(string callFuncName, GameObject sender, string param)
    {
        Debug.Log("OnRecieve :" + callFuncName);
        if (callFuncName == "OnBuy")
        {
            SoundManager.instance.Play("se/ok.wav", false);

            //チュートリアル　第二段階
            if (!PlayerPrefs.HasKey("tutorial_first_partyview") || PlayerPrefs.GetInt("tutorial_first_partyview") == 2)
            {
                PlayerPrefs.SetInt("tutorial_first_partyview", 3);
                ExecuteEvents.Execute<IRecieverMessage>(
                target: GameObject.Find("Canvas"),
                eventData: null,
                functor: (recieveTarget, y) => recieveTarget.OnRecieve("OnTutorialArrowViewClose", gameObject, "Img_Arrow_3")
            );
            }

            // The button sits two levels below its row, so the row name AutoProd_4 gives
            // charaNumber 4.
            string[] splitStr = sender.transform.parent.parent.name.Split('_');
            int charaNumber = 0;
            int.TryParse(splitStr[1], out charaNumber);
            long charaLEVEL = App.charaNum[charaNumber];

            string[] item = App.chara[charaNumber];
            int maxLv = 0;
            // A max level of -1 in the data means no cap.
            int.TryParse(item[(int)ServerData.CHARALV], out maxLv);
            if (maxLv == -1)
            {
                maxLv = int.MaxValue;
            }

            // Levels from -2 up are accepted, with negative levels priced as level 0; at or above
            // maxLv a press only plays the sound and handles the tutorial step.
            if (charaLEVEL >= -2 && charaLEVEL < maxLv)
            {
                if (charaLEVEL < 0)
                {
                    charaLEVEL = 0;
                }
                decimal val = 0;
                decimal cost = 0;
                decimal.TryParse(item[(int)ServerData.CHARACOST], out val);
                decimal.TryParse(item[(int)ServerData.CHARACOSTUP], out cost);
                cost = Calc.CostChara(val, charaLEVEL, charaNumber);
                // CostCheck deducts prod on success, so the level rises only after payment, and
                // the new speed is computed from the raised level.
                if (CostCheck(item, cost, 11))
                {
                    App.charaNum[charaNumber]++;

                    decimal val2 = 0;
                    decimal.TryParse(App.chara[charaNumber][(int)ServerData.CHARADAMAGE], out val2);
                    App.charaSpeed[charaNumber] = Calc.GetCharaDamage(charaNumber, App.charaNum[charaNumber], val2);
                    App.isUpdatedCharaSpeed = false;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// CharaUpgrade購入
    /// </summary>
    private bool CostCheck(string[] item, decimal cost, int getIndex)
    {
        // Both sides are floored, so a prod of 99.9 can buy at a price of 99.5, because both floor
        // to 99.
        if (decimal.Floor(App.prod) >= decimal.Floor(cost)) //decimal.declimelだと、Round判定になってしまいより、突破できない。
        {
            App.SubProd(-cost);//-costで実装してます。　 実装忘れると、戻ってしまいます。
            return true;
        }
        else
        {
            Debug.Log("購入できませんでした." + App.prod + "/" + cost);
            return false;
        }
    }

    /// <summary>
    /// CharaUpgradeOnBoostPopup押下通信
    /// </summary>
    private IEnumerator CostCheckOnBoostPopup(int cost, int bt_buyID, Action<bool> callback)
    {
        // Same round trip as in BoostView: pull from the server, check and deduct chips, push,
        // pull again, then report through the callback.
        yield return StartCoroutine(ServerManager.instance.ServerToLocal(false));
        if (User.chip >= cost)
        {
            User.chip -= cost;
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
