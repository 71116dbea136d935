/*
 * Drives the battle scene each frame through shared static App state. Update does nothing until
 * Start has found the gold effect container and refreshed MainView. After that, it recomputes
 * production speed when flagged, counts down the boost, and then follows one of three branches:
 * the clear sequence, the game-over sequence, or dealing damage to enemy and friend. AddDamage and
 * AddHurt set the clear and game-over flags, and the two animation methods clear them. Every floor
 * change reloads floor data, saves the user, and sends OnUpdateEnemy to MainView.
 */
using UnityEngine;
using System.Collections;
using SylaRiaFramework;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameRoot : MonoBehaviour {

	/// <summary>
	/// Stays false until Start finishes, so Update skips every frame before the effect lookup and
	/// the first enemy refresh.
	/// </summary>
	bool isGameRoot = false;
	float timerClear = 0f;
	float timerGameOver = 0f;
	float timerEffect = 0f;
	float timerAutoSave = 0f;
    GameObject Effect_Gold;
    bool isGoldEffect;
    int goldEffectCnt;
    /// <summary>
    /// Caps how many gold icons one clear spawns; it is chosen again when each clear begins.
    /// </summary>
    int goldEffectMax = 2;
    //バトルシーンでは、このクラスを起点に、ステータスなどを更新するた。

	// Use this for initialization
	void Start () {

        Effect_Gold = transform.FindDeep("Effect_Gold");

		ExecuteEvents.Execute<IRecieverMessage>(transform.FindDeep("MainView"), null, (recieveTarget, y) =>
		{
			recieveTarget.OnRecieve("OnUpdateEnemy", this.gameObject, string.Empty);
		});

		isGameRoot = true;

		// Writing the progress value before sending the message makes tutorial step 1 show only
		// once.
		if (PlayerPrefs.HasKey("tutorial_progress") == false || PlayerPrefs.GetInt("tutorial_progress") < 1)
		{
			PlayerPrefs.SetInt("tutorial_progress", 1);
			ExecuteEvents.Execute<IRecieverMessage> (this.gameObject, null, (recieveTarget, y) => {
				recieveTarget.OnRecieve ("OnTutorialView", this.gameObject, "1");
			});
		}


	}

	// Update is called once per frame
	void Update () {

		if (!isGameRoot)
		{
			return;
		}

		UpdateProdSpeed();
		UpdateBoost();

		// Touch is enabled every frame and disabled again while a clear or game-over animation
		// runs.
		App.isTouchAble = true;

        // clear時は 一部処理完了
		if (App.isClearAnim)
		{
			App.isTouchAble = false;
			ClearAnimation();
		}
        // game over時は処理完了
		else if (App.isGameOverAnim)
		{
			App.isTouchAble = false;
			GameOverAnimation();
		}
		else
		{
			UpdateEnemyHP();
			UpdateFriendHP();
		}

	}

	void GameOverAnimation()
	{

		//friend
		if (!decimal.TryParse(Server.GetBind("boss_timer"), out App.FriendMAXHP))
		{
			App.FriendMAXHP = new decimal(30);
		}
		App.friendHP = App.FriendMAXHP;
		timerClear = 0f;
		App.isCoinGetAnim = false;
		App.isClearAnim = false;
		App.isEffectAnim = false;

		if (Server.GetBind("admode") == "1")
		{
			int interstitialOccurrence = 10;
			int.TryParse (Server.GetBind("floor_interval_interstitial_cnt"), out interstitialOccurrence);
			// The ad fires only for a positive interval on a floor that is a multiple of it, for
			// example interval 10 on floor 20.
			if (interstitialOccurrence > 0 && App.floor % interstitialOccurrence == 0) {
				AdManager.ins.ShowInterstitial ("start_inter");
			}
		}

        long debugWarpAtFloorNum = 0;
        long.TryParse(Server.GetBind("debug_warp_at_floor"), out debugWarpAtFloorNum);
		Debug.Log ("floor:" + App.floor + "/debug_warp_at_floor:" + Server.GetBind ("debug_warp_at_floor"));
        
        if (App.floor == debugWarpAtFloorNum)
        {
			Debug.Log ("** DebugPoint ** floor:" + App.floor);
			UserDataManager.instance.UserToApp ();
			long.TryParse (Server.GetBind ("debug_warp_goto_floor"), out App.floor);
			App.stage = 1;
			// The loop count is the floor divided by the stages per loop, which is the row count
			// of stagedata minus one; with 11 rows, floor 25 gives loop 2.
			App.loopcnt = (int)(App.floor / (App.stagedata.GetLength (0)-1));
			decimal.TryParse (Server.GetBind ("debug_warp_getE"), out App.prod);
			UserDataManager.instance.AppToUser ();
			Debug.Log ("** /DebugPoint **");

        }
        //階層数更新
        else if (App.loopcnt > 0)
		{
			App.loopcnt--;
			App.stage = 1;
			// This returns to the first floor of the previous loop; with 10 stages per loop, floor
			// 25 gives (24/10)*10 - 10 + 1 = 11.
			App.floor = ((App.floor-1) / (App.stagedata.GetLength(0)-1) * (App.stagedata.GetLength(0)-1)) - (App.stagedata.GetLength(0)-1)+1; //maxStageの倍数-maxStage+1
		}
		else
		{
			App.stage = 1;
			App.floor = 1;
        }

		App.isGameOverAnim = false;
		App.isRetryStageAnim = false;
		App.LoadFloorData();

		UserDataManager.instance.AppToUser();
		User.Save();

		ExecuteEvents.Execute<IRecieverMessage>(transform.FindDeep("MainView"), null, (recieveTarget, y) =>
		{
			recieveTarget.OnRecieve("OnUpdateEnemy", this.gameObject, string.Empty);
		});

	}

    //ゴールド獲得演出
	void ClearAnimation()
	{


		//enemy
		if (isGoldEffect == false)
		{
            // This latch makes the icon count and maximum be chosen once per clear; it is reset
            // when the half-second timer finishes.
            isGoldEffect = true;

			goldEffectCnt = 0;

			if (App.enemyEvo >= 1)
			{
				// Random.Range with int arguments excludes its maximum, so these calls yield
				// exactly 5 for an evolved enemy and exactly 1 otherwise.
				goldEffectMax = Random.Range(5, 6);
			}
			else
			{
				goldEffectMax = Random.Range(1, 2);
			}

       }

		// One icon is spawned per frame until the maximum is reached.
		if (Effect_Gold != null && goldEffectCnt < goldEffectMax) {

            GameObject effectObj = Instantiate(Resources.Load("Prefab/GameMain/MainView/Img_Gold")) as GameObject;
            effectObj.transform.SetParent(Effect_Gold.transform);

            effectObj.transform.localScale = new Vector3 (1f, 1f, 1f);

			goldEffectCnt++;
            
        }

        timerClear += Time.deltaTime;

        // Once more than half a second has built up, the gold reward is paid and the floor
        // advances.
        if (timerClear > 0.5f)
		{

            isGoldEffect = false;
			
            App.AddProd(App.enemyGold);

			//friend
			if (!decimal.TryParse(Server.GetBind("boss_timer"), out App.FriendMAXHP))
			{
				App.FriendMAXHP = new decimal(30);
			}
			App.friendHP = App.FriendMAXHP;
			timerClear = 0f;
			App.isCoinGetAnim = false;
			App.isClearAnim = false;
			App.isEffectAnim = false;
          

            if (PlayerPrefs.HasKey("tutorial_progress") == false || PlayerPrefs.GetInt("tutorial_progress") < 3)
			{
				PlayerPrefs.SetInt("tutorial_progress", 3);
				ExecuteEvents.Execute<IRecieverMessage> (this.gameObject, null, (recieveTarget, y) => {
					recieveTarget.OnRecieve ("OnTutorialView", this.gameObject, "2");
				});
			}


			if (Server.GetBind("admode") == "1")
			{
				int interstitialOccurrence = 10;
				int.TryParse (Server.GetBind("floor_interval_interstitial_cnt"), out interstitialOccurrence);
				// When the floor interval is zero or below, the win count interval is used
				// instead.
				if (interstitialOccurrence > 0) {
					if (App.floor % interstitialOccurrence == 0 ) {
						AdManager.ins.ShowInterstitial ("start_inter");
					}
				} else {
					int interstitialDestroyOccurrence = 10;
					int.TryParse (Server.GetBind ("destroy_interval_interstitial_cnt"), out interstitialDestroyOccurrence);
					if (interstitialDestroyOccurrence > 0 && App.winCnt % interstitialDestroyOccurrence == 0) {
						AdManager.ins.ShowInterstitial ("start_inter");
					}
				}

				if (Server.GetBind ("is_careward_cpa") == "1") {
					Debug.Log("careward:"+Server.GetBind("careward_stage")+"/"+App.floor);
					// When the flag is 1, careward_stage must be numeric, because long.Parse
					// throws on anything else.
					if (long.Parse(Server.GetBind("careward_stage")) == App.floor) {
						AD_IGAWorks.instance.FirstTimeExperience ("NotifyPid");
					}
				}
				if (Server.GetBind ("is_tapjoy_cpe") == "1") {
					Debug.Log("tapjoy:"+Server.GetBind("tapjoy_stage_cpe")+"/"+App.floor);
					if (long.Parse (Server.GetBind ("tapjoy_stage_cpe")) == App.floor) {
						TapjoyLib.instance.NotifyPid (Server.GetBind ("tapjoy_stage_cpe_id"));
					}
				}

				if (Server.GetBind ("is_review_popup_disp") == "1") {
					if (PlayerPrefs.HasKey ("tutorial_review_popup") == false) {
						DialogManager.instance.SetLabel (App.GetLang("review_popup_button_mes_yes"), App.GetLang("review_popup_button_mes_no"), App.GetLang("review_popup_button_mes_submit"));
						DialogManager.instance.ShowSelectDialog (Server.GetBind ("reviewPointMes"), (isRes) => {
							if (isRes) {
								StartCoroutine (LateReview ());
							}
						});
						// The key is set whatever the answer, so the review prompt appears only
						// once.
						PlayerPrefs.SetInt ("tutorial_review_popup", 1);
					}

				}
			}




            Debug.Log(App.loopcnt +"/"+ App.stageMax);
            // The floor advances only while the player is on the highest loop reached; on a lower
            // loop the same floor is replayed. With 11 rows, stage 10 wraps to stage 1, the loop
            // count rises, and stageMax follows it.
            if ((App.loopcnt+1) >= App.stageMax)
            {
                //ステージ更新
                if (App.stage >= App.stagedata.GetLength(0)-1)
                {
                    App.stage = 0;
					App.loopcnt++;
                    if (App.stageMax < (App.loopcnt + 1))
                    {
                        //周回更新
                        App.stageMax = App.loopcnt + 1;
                    }
                }
                App.stage++;
                App.floor++;
            }
            App.LoadFloorData();

            UserDataManager.instance.AppToUser();
            User.Save();

			ExecuteEvents.Execute<IRecieverMessage>(transform.FindDeep("MainView"), null, (recieveTarget, y) =>
                {
                    recieveTarget.OnRecieve("OnUpdateEnemy", this.gameObject, string.Empty);
                });

        }
	}


	/// <summary>
	/// Opens the review page, waits a second, grants chips (10 by default), then pushes local data
	/// to the server and pulls it back.
	/// </summary>
	private IEnumerator LateReview()
	{
		Application.OpenURL(Server.GetBind ("review_url"));
		yield return new WaitForSeconds (1);

		int chip;
		// If reviewPoint is missing or invalid, the default of 10 is granted.
		if (!int.TryParse (Server.GetBind ("reviewPoint"), out chip)) chip = 10;
		SylaRiaFramework.User.chip += chip;
		yield return StartCoroutine (ServerManager.instance.LocalToServer (null));
		yield return StartCoroutine (ServerManager.instance.ServerToLocal (true));
	}

	void UpdateBoost()
	{

		if (App.boostTimer > 0f)
		{

			App.boostTimer -= Time.deltaTime;
			if (App.boostTimer <= 0f)
			{
				// Clearing this flag makes UpdateProdSpeed recompute with the reset multiplier on
				// the next frame.
				App.isUpdatedCharaSpeed = false;
				App.prodBoostSpeed = new decimal(1);
			}
		}

	}

	void UpdateProdSpeed()
	{
		if (App.isUpdatedCharaSpeed == true)
		{
			return;
		}

		decimal newSpeed = new decimal(0);
		// Index 0 is skipped and only positive speeds are added; speeds {_,2,0,3} with boost 2
		// give 10.
		for(int i = 1; i < App.charaSpeed.Length; i++)
		{
			if (App.charaSpeed[i] > new decimal(0))
			{
				newSpeed += App.charaSpeed[i];
			}
		}

		App.prodSpeed = newSpeed * App.prodBoostSpeed;

		App.isUpdatedCharaSpeed = true;

	}
	void UpdateFriendHP()
	{
		if (App.enemyEvo >= 1)
		{

			// Against an evolved enemy the friend loses one HP per elapsed second, and AddHurt's
			// result decides game over.
			App.isGameOverAnim = App.AddHurt(-(decimal)Time.deltaTime);

		}
	}
	void UpdateEnemyHP()
	{

		// Damage per frame is speed times frame time, so 10 × 0.02 s = 0.2; highDamage keeps the
		// largest value seen.
		decimal damage = App.prodSpeed * (decimal)Time.deltaTime;

		App.isClearAnim = App.AddDamage(-damage, false);

		if (damage > App.highDamage)
		{
			App.highDamage = damage;
		}

	}

}
