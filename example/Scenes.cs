/*
 * Builds each scene's object tree in code when SceneManager loads it by name: Register maps
 * "Loading" and "GameMain" to the builder methods, and Host.Start calls Register before loading
 * "Loading". The builders share the helpers Node, View, Label, Tool, Send and Opener, which create
 * named children so that Host.Find paths and FindDeep lookups reach them. Popup views start
 * hidden. Opener buttons or CanvasView show them, and each view's Bt_Close sends OnBackView to
 * CanvasView to hide it again. GameMain reads App.chara while it is being built, so that table
 * must be filled before the scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SylaRiaFramework;

/// <summary>
/// Builds the game's two scenes in code, with the objects, names and components the scripts look up,
/// and the button settings the scenes' inspectors would give.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These names match the ones passed to SceneManager.LoadScene: "Loading" in Host.Start and
        // "GameMain" as Bt_Start's nextSceneName.
        SceneManager.Register("Loading", BuildLoading);
        SceneManager.Register("GameMain", BuildGameMain);
    }

    static void BuildLoading()
    {
        // StartController sits on its own root object outside Canvas, so its path is just
        // "StartController".
        Node("StartController", null).AddComponent<StartController>();
        Transform canvas = Node("Canvas", null).transform;
        GameObject loading = Node("LoadingView", canvas);
        Label("Text_Mes", loading.transform);
        Label("Text_Progress", loading.transform);
        loading.AddComponent<LoadingView>();
        UtilButton start = Tool("Bt_Start", canvas, "スタート");
        start.nextSceneName = "GameMain";
        // Bt_Start has no message target; its listener is the UtilButton's scene-transition
        // handler, which uses the nextSceneName set above.
        start.GetComponent<Button>().onClick.AddListener(start.OnTapForTransScene);
    }

    static void BuildGameMain()
    {
        GameObject canvasObject = Node("Canvas", null);
        Transform canvas = canvasObject.transform;
        // CanvasView sits on the Canvas object itself, so Send buttons that target "Canvas" reach
        // its OnRecieve, and its OnBackView climb stops at this transform.
        canvasObject.AddComponent<CanvasView>();

        // The four popup views are created first and hidden, so the Opener buttons below can
        // capture them; their contents are added further down.
        GameObject boost = View("BoostView", canvas);
        GameObject share = View("ShareView", canvas);
        GameObject free = View("FreeView", canvas);
        GameObject popup = View("CharaPopupView", canvas);

        Transform main = Node("MainView", canvas).transform;
        Send("Bt_Bg", main, "MainView", "OnTouch");
        GameObject enemy = Node("Img_Enemy", main);
        enemy.AddComponent<Image>();
        foreach (string anim in new[] { "Normal", "Damage", "Destroy" })
        {
            // Each name gets its own UtilAnimation on the one Img_Enemy object, because a
            // "change,Name" command searches only the components of its own object by animName.
            enemy.AddComponent<UtilAnimation>().animName = anim;
        }
        foreach (string name in new[] { "Text_Stage", "Text_Floor", "Text_Coin", "Text_TapDamage", "Text_Dps", "Text_HP" })
        {
            Label(name, main);
        }
        Node("Img_Gage", main).AddComponent<Image>();
        Label("Text_Timer", Node("Root_5", main).transform);
        Node("Effect_Gold", main);
        Label("Text_BoostTimer", main).gameObject.AddComponent<BoostTimer>();
        UtilButton review = Tool("Bt_Review", main, "レビュー");
        review.GetComponent<Button>().onClick.AddListener(review.OnReview);
        UtilButton twitter = Tool("Bt_Share_Twitter", main, "Twitter");
        twitter.GetComponent<Button>().onClick.AddListener(twitter.OnTapForTwitter);
        UtilButton facebook = Tool("Bt_Share_Facebook", main, "Facebook");
        facebook.GetComponent<Button>().onClick.AddListener(facebook.OnTapForFacebook);
        UtilButton line = Tool("Bt_Share_Line", main, "LINE");
        line.GetComponent<Button>().onClick.AddListener(line.OnTapForLine);
        // Opener buttons show their view directly with SetActive(true), with no UtilButton or
        // message involved.
        Opener("Bt_Boost", main, boost, "ブースト");
        Opener("Bt_Share", main, share, "シェア");
        Opener("Bt_Free", main, free, "無料");
        main.gameObject.AddComponent<MainView>();

        Transform party = Node("PartyView", canvas).transform;
        // There is one row per App.chara entry. Row i sends i+1, so AutoProd_0 sends "1", which
        // CanvasView turns back into index 0 for JudgeCharaEvo.
        for (int i = 0; i < App.chara.Length; i++)
        {
            Transform row = Node("AutoProd_" + i, party).transform;
            Send("Bt_Chara", row, "Canvas", "OnCharaPopup", (i + 1).ToString());
            Label("Text_Title", row);
            Label("Text_Dps", row);
            Transform buy = Send("Bt_Buy", Node("Root_Buy", row).transform, "PartyView", "OnBuy").transform;
            // Text_Cost sits inside the buy button itself, so its path is
            // Canvas/PartyView/AutoProd_0/Root_Buy/Bt_Buy/Text_Cost for the first row.
            Label("Text_Cost", buy);
        }
        party.gameObject.AddComponent<PartyView>();

        // Builds four buttons, Bt_Free_1 to Bt_Free_4, which all send OnBoostBuy with the same
        // empty param, so only the sending object differs between them.
        for (int i = 1; i < 5; i++)
        {
            Transform bt = Send("Bt_Free_" + i, boost.transform, "BoostView", "OnBoostBuy").transform;
            Label("Text_In", bt);
            Label("Text_Out", bt);
        }
        Label("Text_Title", boost.transform);
        Label("Text_Detail", boost.transform);
        boost.AddComponent<BoostView>();

        Node("Img_Chara", popup.transform).AddComponent<Image>().gameObject.AddComponent<ImageSetterAfterLoading>();
        foreach (string name in new[] { "Text_Title", "Text_Detail", "Text_Param" })
        {
            Label(name, popup.transform);
        }
        Send("Bt_Twitter", popup.transform, "CharaPopupView", "OnTwitter");
        Send("Bt_Facebook", popup.transform, "CharaPopupView", "OnFacebook");
        popup.AddComponent<CharaPopupView>();

        // These names repeat the popup's buttons. Host.Find paths keep them apart, but a name-only
        // FindDeep from Canvas returns ShareView's, because ShareView is an earlier child of
        // Canvas than CharaPopupView.
        Send("Bt_Twitter", share.transform, "ShareView", "OnTwitter");
        Send("Bt_Facebook", share.transform, "ShareView", "OnFacebook");
        share.AddComponent<ShareView>();

        Label("Text_Title", free.transform);
        UtilButton noah = Tool("Bt_Noah", Node("Root_Wall_1", free.transform).transform, "Noah");
        noah.GetComponent<Button>().onClick.AddListener(noah.OnNoah);
        UtilButton tapjoy = Tool("Bt_Tapjoy", Node("Root_Wall_2", free.transform).transform, "Tapjoy");
        tapjoy.GetComponent<Button>().onClick.AddListener(tapjoy.OnTapjoy);
        free.AddComponent<FreeView>();

        // Every popup view gets a Bt_Close that sends OnBackView to Canvas, and CanvasView hides
        // the view that holds it.
        foreach (GameObject view in new[] { boost, share, free, popup })
        {
            Send("Bt_Close", view.transform, "Canvas", "OnBackView");
        }
        // GameRoot is added last, after every view, button and component in this scene already
        // exists.
        canvasObject.AddComponent<GameRoot>();
    }

    static GameObject Node(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local values. A null parent leaves it as a scene
        // root, as happens for Canvas and StartController.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A popup view, hidden until a button opens it.</summary>
    static GameObject View(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent)
    {
        return Node(name, parent).AddComponent<Text>();
    }

    /// <summary>A button carrying a UtilButton, its caption in a child Text.</summary>
    static UtilButton Tool(string name, Transform parent, string caption)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        // Send passes a null caption, so its buttons get no child Text; captioned buttons get one
        // named "Text".
        if (caption != null)
        {
            Label("Text", go.transform).text = caption;
        }
        return go.AddComponent<UtilButton>();
    }

    /// <summary>A button whose UtilButton sends method to the object named target.</summary>
    static UtilButton Send(string name, Transform parent, string target, string method, string param = "")
    {
        UtilButton ub = Tool(name, parent, null);
        ub.findObjectName = target;
        ub.sendMethod = method;
        ub.param = param;
        ub.GetComponent<Button>().onClick.AddListener(ub.OnTapForSendMessage);
        return ub;
    }

    static void Opener(string name, Transform parent, GameObject view, string caption)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<Image>();
        // The lambda captures view, so each Opener shows only the view passed to it; closing that
        // view goes through its Bt_Close instead.
        go.AddComponent<Button>().onClick.AddListener(() => view.SetActive(true));
        Label("Text", go.transform).text = caption;
    }
}
