/*
 * Drives the battle screen. Start caches the UI and the enemy's named animations, and Update
 * rewrites every label and the HP gauge from App's global state each frame. An OnUpdateEnemy
 * message rebuilds the enemy's sprite sequences and background, using references cached in Start.
 * A tap message passes touchPower as negative damage to App.AddDamage; a true result sets
 * App.isClearAnim, which Update turns into the Destroy animation. App.isTouchClock is a one-shot
 * flag that Update answers by playing Damage once and clearing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SylaRiaFramework;

/// <summary>
/// メインView.
/// </summary>
public class MainView : MonoBehaviour, IRecieverMessage
{
    private GameObject Img_Enemy;
    private GameObject Bt_Bg;
    private Dictionary<string, UtilAnimation> Img_Enemy_Anim;

    private Text uiText_Stage;
    private Text uiText_Floor;
    private Text uiText_Coin;
    private Text uiText_TapDamage;
    private Text uiText_Dps;
    private Image uiImg_Gage;
    private Text uiText_HP;
    private Image uiImg_BossTimer;
    private Text uiText_BossTimer;
    private GameObject Root5;

    #region "call"
    /// <summary>
    /// バトル更新
    /// </summary>
    public void OnRecieve(string callFuncName, GameObject sender, string param)
    {
        Debug.Log("OnRecieve :" + callFuncName);
        if (callFuncName == "OnUpdateEnemy")
        {
            OnUpdateEnemy();
        }
        // The conditions short-circuit, so AddDamage is only called while App.isTouchAble is true.
        if (callFuncName == "OnTouch" && App.isTouchAble && App.AddDamage(-App.touchPower, true))
        {
            App.isClearAnim = true;
        }
    }
    #endregion

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        Img_Enemy = transform.FindDeep("Img_Enemy").gameObject;
        Bt_Bg = transform.FindDeep("Bt_Bg").gameObject;

        UtilAnimation[] anims = Img_Enemy.GetComponents<UtilAnimation>();
        Img_Enemy_Anim = new Dictionary<string, UtilAnimation>();
        // Each UtilAnimation on the enemy is keyed by its animName; a duplicate name throws, and
        // the rest of the class expects the keys Normal, Damage and Destroy to exist.
        for (int i = 0; i < anims.Length; i++)
        {
            Img_Enemy_Anim.Add(anims[i].animName, anims[i]);
        }

        uiText_Stage = transform.FindDeep("Text_Stage").GetComponent<Text>();
        uiText_Floor = transform.FindDeep("Text_Floor").GetComponent<Text>();
        uiText_Coin = transform.FindDeep("Text_Coin").GetComponent<Text>();
        uiText_TapDamage = transform.FindDeep("Text_TapDamage").GetComponent<Text>();
        uiText_Dps = transform.FindDeep("Text_Dps").GetComponent<Text>();
        uiImg_Gage = transform.FindDeep("Img_Gage").GetComponent<Image>();
        uiText_HP = transform.FindDeep("Text_HP").GetComponent<Text>();

        Root5 = transform.FindDeep("Root_5").gameObject;
        uiText_BossTimer = Root5.transform.FindDeep("Text_Timer").GetComponent<Text>();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // isClearAnim takes priority over a tap flash and is not cleared here, so Destroy stays
        // selected every frame until it is reset elsewhere.
        if (App.isClearAnim)
        {
            Img_Enemy_Anim["Normal"].isAnimating = false;
            Img_Enemy_Anim["Damage"].isAnimating = false;
            Img_Enemy_Anim["Destroy"].isAnimating = true;
        }
        else if (App.isTouchClock)
        {
            Img_Enemy_Anim["Normal"].isAnimating = false;
            Img_Enemy_Anim["Damage"].isAnimating = true;
            Img_Enemy_Anim["Destroy"].isAnimating = false;
            App.isTouchClock = false;
        }

        uiText_Stage.text = "バトル " + (App.loopcnt + 1);
        // The floor counter appears only once the battle number reaches stageMax; the total leaves
        // out stagedata's first row, so 11 rows shows stage/10.
        if (App.loopcnt + 1 >= App.stageMax)
        {
            uiText_Floor.text = App.stage + "/" + (App.stagedata.GetLength(0) - 1);
        }
        else
        {
            uiText_Floor.text = string.Empty;
        }
        uiText_Coin.text = App.GetLang("prod_name") + ":" + Environment.NewLine + App.DecimalRep(App.prod, 10) + App.GetLang("prod_unit");
        uiText_TapDamage.text = "メートル/タップ" + Environment.NewLine + App.DecimalRep(App.touchPower, 10);
        if (App.boostTimer > 0)
        {
            Debug.Log(App.prodBoostSpeed);
            uiText_Dps.text = "メートル/秒" + App.prodBoostSpeed + "倍中" + Environment.NewLine + App.DecimalRep(App.prodSpeed, 10);
        }
        else
        {
            uiText_Dps.text = "メートル/秒" + Environment.NewLine + App.DecimalRep(App.prodSpeed, 10);
        }
        // Guards the division: a maximum below 1 shows a full gauge and HP below 1 shows an empty
        // one; otherwise 250 of 1000 gives 0.25, clamped to the 0..1 range.
        if (App.EnemyMAXHP < 1)
        {
            uiImg_Gage.fillAmount = 1;
        }
        else if (App.enemyHP < 1)
        {
            uiImg_Gage.fillAmount = 0;
        }
        else
        {
            float val = (float)(App.enemyHP / App.EnemyMAXHP);
            val = Mathf.Clamp01(val);
            uiImg_Gage.fillAmount = val;
        }
        uiText_HP.text = "あと" + App.DecimalRep(App.enemyHP, 10) + "メートル";

        // Root_5 and its timer text show only while enemyEvo is at least 1; the time shown is
        // friendHP with one decimal.
        if (App.enemyEvo >= 1)
        {
            Root5.SetActive(true);
            uiText_BossTimer.text = App.friendHP.ToString("0.0") + " Sec";
        }
        else
        {
            Root5.SetActive(false);
        }
    }

    /// <summary>
    /// バトルの物を生成
    /// </summary>
    private void OnUpdateEnemy()
    {
        App.isTouchClock = false;
        // Cycles the loop count through stages 1..N, where N is stagedata rows minus one; with 11
        // rows, loopcnt 12 gives 12 % 10 + 1 = 3.
        int stage = (App.loopcnt % (App.stagedata.GetLength(0) - 1)) + 1;
        string fileNameBase = "Image/boss/chara" + stage + "/" + stage + "chara" + App.enemyID;
        // Each command list starts with a frame interval in seconds, followed by sprite paths
        // built as {base}_{row}_{frame}; Normal plays frames 1,2,3,2, Damage ends with a change to
        // Normal, and Destroy stops after frame 3.
        String[] commands_Normal = new String[]
        {
            "interval,0.05",
            "sprite," + fileNameBase + "_1_1",
            "sprite," + fileNameBase + "_1_2",
            "sprite," + fileNameBase + "_1_3",
            "sprite," + fileNameBase + "_1_2"
        };
        String[] commands_Damage = new String[]
        {
            "interval,0.01",
            "sprite," + fileNameBase + "_2_1",
            "sprite," + fileNameBase + "_2_2",
            "sprite," + fileNameBase + "_2_3",
            "change,Normal"
        };
        String[] commands_Destroy = new String[]
        {
            "interval,0.1",
            "sprite," + fileNameBase + "_3_1",
            "sprite," + fileNameBase + "_3_2",
            "sprite," + fileNameBase + "_3_3"
        };
        Img_Enemy_Anim["Normal"].command = commands_Normal;
        Img_Enemy_Anim["Damage"].command = commands_Damage;
        Img_Enemy_Anim["Destroy"].command = commands_Destroy;

        // Selects Normal alone so a Destroy or Damage left running from the previous enemy stops.
        Img_Enemy_Anim["Normal"].isAnimating = true;
        Img_Enemy_Anim["Damage"].isAnimating = false;
        Img_Enemy_Anim["Destroy"].isAnimating = false;

        Img_Enemy.transform.localScale = new Vector3(App.enemySize, App.enemySize, 1);

        var image = Bt_Bg.GetComponent<Image>();
        // Stage 1's background comes from Resources; later stages go through Util.GetSprite with a
        // two-digit name, so stage 3 gives stage/Stage03.png.
        if (stage == 1)
        {
            image.sprite = Resources.Load<Sprite>("Image/stage/Stage01");
        }
        else
        {
            image.sprite = Util.GetSprite(string.Format("stage/Stage{0:D2}.png", stage), Util.center, false);
        }
    }
}
