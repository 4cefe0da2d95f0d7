/*
 * Produces a whole-number factor that shrinks as the time between TrialStart and A17 runs out.
 * GetRemainingDays returns AppConfig.C.N2 when A19 is set. Otherwise ComputeThrottle scales
 * FourthValue by the share of days left, and returns 1 in every out-of-range case or when the
 * RuntimeOptions checks apply.
 */
using System;
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class TrialThrottle
    {
        internal static DateTime TrialStart { get; set; } = new DateTime(638239392000000000L);

        internal static int GetRemainingDays()
        {
            if (GlobalState.A19)
            {
                return AppConfig.C.N2;
            }

            int kb = IntegerValues.FourthValue;
            int rs = ComputeThrottle(TrialStart, GlobalState.A17, Conf.Dt, kb);
            return rs;
        }

        internal static int ComputeThrottle(DateTime s, DateTime e, DateTime now, int n)
        {
            if (e < s)
            {
                return 1;
            }

            // Also returns 1 when e comes before s or now lies outside that range, so the result
            // is never zero or negative.
            if (now < s || now > e)
            {
                return 1;
            }

            var day = (now - s).Days;
            var all = (e - s).Days;
            if (all == 0)
            {
                return 1;
            }

            if (day > all)
            {
                return 1;
            }

            // With A3 null or A2 equal to 1, the calling thread sleeps two seconds before 1 is
            // returned.
            if (RuntimeOptions.A3 == null || RuntimeOptions.A2 == 1)
            {
                System.Threading.Thread.Sleep(2000);
                return 1;
            }

            if (RuntimeOptions.A2 == 0)
            {
                return 1;
            }

            if (RuntimeOptions.A5)
            {
                return 1;
            }

            // Days left times n over total days, rounded by Convert.ToInt32 to the nearest
            // integer, with ties going to even. With 10 days in all, 3 gone and n 4: (10 - 3) × 4
            // / 10 = 2.8, giving 3. A result of 0 becomes 1.
            int rs = Convert.ToInt32((all - day) * 1d * n / all);
            if (rs > 0)
            {
                return rs;
            }
            return 1;
        }
    }
}
