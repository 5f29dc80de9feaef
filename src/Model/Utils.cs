/*
 * Small static helpers for timestamps, the UTC hour, percentage rolls and the app version string.
 */
using System;
using UnityEngine;

namespace App.Model
{
    public class Utils
    {
        public static long GetTimestamp ()
        {
            return GetTimestamp (DateTime.UtcNow);
        }

        public static long GetTimestamp (DateTime targetDate)
        {
            // The reference instant is eight hours after the Unix epoch, so results are 28800
            // smaller than a plain Unix timestamp.
            DateTime unixEpoch = new DateTime (1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            var diff = targetDate - unixEpoch;
            return (long) diff.TotalSeconds;
        }
        
        public static int GetHour ()
        {
            return DateTime.UtcNow.Hour;
        }

        public static bool RandomGain (int ratio)
        {
            return RandomGain(ratio, 100);
        }
        
        public static bool RandomGain (int ratio, int max)
        {
            var rnd = UnityEngine.Random.Range(0, max);
            // Range picks 0 to max - 1: ratio 30 with max 100 wins on 30 of 100 rolls, and ratio 0
            // never wins.
            return ratio > rnd;
        }

        public static string VersionString ()
        {
            return Application.version;
        }
    }
}
