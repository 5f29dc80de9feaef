/*
 * Maps each Bgm value to the name of its audio file, returning an empty string for any value
 * without a case, so an unmapped track produces no exception.
 */
using UnityEngine;
using System;

namespace App.Extensions
{
    public static class BgmExt
    {
        public static string FileName(this App.Model.Sound.Bgm bgm)
        {
            switch (bgm)
            {
                case App.Model.Sound.Bgm.Top:
                    return "genomby";

                case App.Model.Sound.Bgm.Dungeon:
                    return "k-sishou";

                case App.Model.Sound.Bgm.Battle:
                    return "game_maoudamashii_1_battle29";

                case App.Model.Sound.Bgm.Boss:
                    return "game_maoudamashii_2_boss06";

                case App.Model.Sound.Bgm.LastBoss:
                    return "game_maoudamashii_2_lastboss03";

                case App.Model.Sound.Bgm.GameOver:
                    return "game_maoudamashii_7_event38";

                case App.Model.Sound.Bgm.GameClear:
                    return "game_maoudamashii_7_event28";

                // Reached by values added to Bgm without a matching case here, or by ints cast to
                // the enum.
                default:
                    return String.Empty;
            }
        }
    }
}
