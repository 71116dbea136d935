using System;

namespace SylaRiaFramework
{
    public static class Calc
    {
        /// <summary>
        /// The tap character's DAMAGE per level.
        /// </summary>
        public static decimal GetTapDamage(long level)
        {
            return decimal.Parse(App.chara[(int)CHARA.STIEG][(int)ServerData.CHARADAMAGE]) * level;
        }

        /// <summary>
        /// Chara n's speed: its base damage per level.
        /// </summary>
        public static decimal GetCharaDamage(int n, long level, decimal baseDamage)
        {
            return baseDamage * level;
        }

        /// <summary>
        /// baseCost times chara n's COSTUP for each level, floored.
        /// </summary>
        public static decimal CostChara(decimal baseCost, long level, int n)
        {
            double costup = double.Parse(App.chara[n][(int)ServerData.CHARACOSTUP]);
            return decimal.Floor(baseCost * (decimal)Math.Pow(costup, level));
        }
    }
}
