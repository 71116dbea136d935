using System;
using System.Collections.Generic;

namespace SylaRiaFramework
{
    /// <summary>
    /// The game state shared by the scenes, and the rules that change it.
    /// </summary>
    public static class App
    {
        public const string LANGUAGE_ROOT = "ja";
        static Dictionary<string, string> lang = new Dictionary<string, string>();

        public static long floor, tapCnt;
        public static int stage, loopcnt, stageMax, enemyEvo, enemyID, winCnt, touchID, spAttackID, backgroundID, spAttackTimer, spAttackMax;
        public static decimal prod, prodSpeed, prodBoostSpeed, touchPower, enemyHP, EnemyMAXHP, enemyGold, friendHP, FriendMAXHP, highDamage;
        public static decimal[] charaSpeed;
        public static int[] charaNum, itemNum;
        public static float boostTimer, enemySize;
        public static string[][] chara, item, stagedata;
        public static Dictionary<string, float> num;
        public static Dictionary<int, string> tapUnlockList = new Dictionary<int, string>();
        public static Dictionary<string, string[]> simplePopup;
        public static bool[] isTutorial, isAnnotation;
        public static bool isClearAnim, isCoinGetAnim, isEffectAnim, isGameOverAnim, isRetryStageAnim, isNegativeFeedBack, isTouchAble, isTouchClock, isUpdatedCharaSpeed;

        public static string GetLang(string key)
        {
            string text;
            return lang.TryGetValue(key, out text) ? text : string.Empty;
        }

        public static void UpdateLang(string key, string text)
        {
            lang[key] = text;
        }

        /// <summary>
        /// Turns a cell's written \n into a line break.
        /// </summary>
        public static string Rep(string text)
        {
            return text.Replace("\\n", "\n");
        }

        /// <summary>
        /// The whole number; one of more than digits digits in exponent form, e.g. 1.23E+12.
        /// </summary>
        public static string DecimalRep(decimal value, int digits)
        {
            string s = decimal.Truncate(value).ToString();
            return s.TrimStart('-').Length > digits ? ((double)value).ToString("0.##E+0") : s;
        }

        public static void AddProd(decimal v)
        {
            prod += v;
        }

        public static void SubProd(decimal v)
        {
            prod += v;
        }

        /// <summary>
        /// v is negative for damage. True once the enemy's HP is at zero; the win counts once.
        /// </summary>
        public static bool AddDamage(decimal v, bool isTouch)
        {
            bool alive = enemyHP > 0;
            enemyHP += v;
            if (isTouch)
            {
                isTouchClock = true;
                tapCnt++;
            }
            if (enemyHP > 0) return false;
            enemyHP = 0;
            if (alive) winCnt++;
            return true;
        }

        /// <summary>
        /// The boss timer: true once friendHP is at zero.
        /// </summary>
        public static bool AddHurt(decimal v)
        {
            friendHP += v;
            if (friendHP > 0) return false;
            friendHP = 0;
            return true;
        }

        /// <summary>
        /// The enemy of the current stage. tableFloor columns: ID,ENEMY_ID,HP,GOLD,BOSS,SIZE.
        /// </summary>
        public static void LoadFloorData()
        {
            string[] row = stagedata[stage];
            enemyID = int.Parse(row[1]);
            EnemyMAXHP = enemyHP = decimal.Floor(decimal.Parse(row[2]) * (decimal)Math.Pow(num["floor_hp_rate"], loopcnt));
            enemyGold = decimal.Floor(decimal.Parse(row[3]) * (decimal)Math.Pow(num["floor_gold_rate"], loopcnt));
            enemyEvo = int.Parse(row[4]);
            enemySize = float.Parse(row[5]);
        }

        /// <summary>
        /// 1-based evolution of chara n: one more every chara_evo_step levels, up to its names.
        /// </summary>
        public static int JudgeCharaEvo(int n)
        {
            int evo = 1 + charaNum[n] / (int)num["chara_evo_step"];
            return Math.Min(evo, chara[n][(int)ServerData.CHARANAME].Split('|').Length);
        }
    }
}
