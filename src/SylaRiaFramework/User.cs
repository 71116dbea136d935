/*
 * Keeps a saved copy of game progress in PlayerPrefs. AppToUser copies App's progress into User,
 * Save writes it out, and UserToApp loads it back into App. chip is neither written by Save nor
 * restored by UserToApp.
 */
using System;
using UnityEngine;

namespace SylaRiaFramework
{
    /// <summary>
    /// The player's chips and saved progress.
    /// </summary>
    public static class User
    {
        public static int chip;
        public static long floor;
        public static int stage, loopcnt, stageMax;
        public static decimal prod;
        public static int[] charaNum;

        public static void Save()
        {
            // PlayerPrefs stores only int, float and string, so the long floor and the decimal
            // prod are stored as strings.
            PlayerPrefs.SetString("user_floor", floor.ToString());
            PlayerPrefs.SetInt("user_stage", stage);
            PlayerPrefs.SetInt("user_loopcnt", loopcnt);
            PlayerPrefs.SetInt("user_stageMax", stageMax);
            PlayerPrefs.SetString("user_prod", prod.ToString());
            PlayerPrefs.SetString("user_charaNum", string.Join(",", charaNum));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reads the save; false when there is none.
        /// </summary>
        public static bool Load()
        {
            // The user_floor key alone marks a save as present; the other keys are read on the
            // assumption that Save wrote them all together.
            if (!PlayerPrefs.HasKey("user_floor")) return false;
            floor = long.Parse(PlayerPrefs.GetString("user_floor"));
            stage = PlayerPrefs.GetInt("user_stage");
            loopcnt = PlayerPrefs.GetInt("user_loopcnt");
            stageMax = PlayerPrefs.GetInt("user_stageMax");
            prod = decimal.Parse(PlayerPrefs.GetString("user_prod"));
            charaNum = Array.ConvertAll(PlayerPrefs.GetString("user_charaNum").Split(','), int.Parse);
            return true;
        }
    }

    public class UserDataManager
    {
        public static readonly UserDataManager instance = new UserDataManager();

        public void AppToUser()
        {
            User.floor = App.floor;
            User.stage = App.stage;
            User.loopcnt = App.loopcnt;
            User.stageMax = App.stageMax;
            User.prod = App.prod;
            // Clone keeps User's array separate from App's, so later changes to App.charaNum don't
            // reach the saved copy until the next AppToUser.
            User.charaNum = (int[])App.charaNum.Clone();
        }

        /// <summary>
        /// Restores the saved progress into App; with no save App stays as it is.
        /// </summary>
        public void UserToApp()
        {
            if (!User.Load()) return;
            App.floor = User.floor;
            App.stage = User.stage;
            App.loopcnt = User.loopcnt;
            App.stageMax = User.stageMax;
            App.prod = User.prod;
            // Copies only the overlapping length: a 5-entry save going into a 7-entry App.charaNum
            // sets the first 5 and leaves the last 2. LoadFloorData then rebuilds the enemy from
            // the restored stage and loopcnt.
            Array.Copy(User.charaNum, App.charaNum, Math.Min(User.charaNum.Length, App.charaNum.Length));
            App.LoadFloorData();
        }
    }
}
