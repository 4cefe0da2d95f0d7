/*
 * Works out a delay value and hands it to RateLimiter.Configure. ComputeDelay returns the site's
 * N1 only when A10 equals EighthValue, A15 is off and a string check between A8 and the ordered A9
 * records passes. Otherwise it returns a random value from 20 to 40, or ComputeDefaultDelay's
 * result when A10 differs. ComputeDefaultDelay scales N1 by a percentage that ScaleByRank picks
 * from G19.
 */
using System.Linq;
using Tool.Common;
using Tool.Models;
using DwrUtility;
using DwrUtility.Randoms;

namespace Tool.Common
{
    internal class DelayCalculator
    {
        internal static void InitializeDelay(SiteSettings r)
        {
            RateLimiter.Configure(ComputeDelay(r));
        }

        internal static void ApplyFallbackDelay()
        {
            // With A19 set nothing is configured here, and RateLimiter keeps whatever it already
            // holds.
            if (GlobalState.A19)
            {
                return;
            }

            RateLimiter.Configure(ComputeDefaultDelay());
        }

        //static method ---------------------------

        internal static int ComputeDelay(SiteSettings r)
        {
            if (GlobalState.A10 == IntegerValues.EighthValue)
            {
                if (GlobalState.A15)
                {
                    return RandomHelper.New(20, 40);
                }

                string[] codes = GlobalState.A8;
                // Sorting fixes which record sits at each index, so the check below does not
                // depend on A9's own order.
                var collect = GlobalState.A9.OrderBy(p => p.Id.ToSqlGui()).ToList();
                // Compares a slice of one A8 entry with a slice of one sorted record's Id. A
                // mismatch gives the random delay instead of N1.
                if (codes[IntegerValues.SeventhValue + IntegerValues.ThirdValue].Substring(IntegerValues.SeventhValue, IntegerValues.EighthValue) != collect[IntegerValues.SeventhValue].Id.ToString().Substring(IntegerValues.TenthValue, IntegerValues.EighthValue))
                {
                    return RandomHelper.New(20, 40);
                }

                // A zero or negative N1 yields 0, not the default delay.
                if (r.N1 > 0)
                {
                    return r.N1;
                }

                return 0;
            }

            return ComputeDefaultDelay();
        }

        internal static int ComputeDefaultDelay()
        {
            // N1 comes from a new SiteSettings, so the result rests on that type's initial N1, not
            // on the settings of the site being processed.
            SiteSettings r = new SiteSettings();
            int sn = GlobalState.G19;
            int kb = r.N1;

            return ScaleByRank(sn, kb);
        }

        /// <summary>
        /// Picks a percentage from sn and returns that share of kb, truncated toward zero. Negative
        /// sn gives 20%, 50 and up gives 5%, and each step of 5 downward adds 10%, ending at 80%
        /// for 10 to 14. An sn from 0 to 9 keeps 100%. Example: sn 32 and kb 1000 give 40% of 1000
        /// = 400.
        /// </summary>
        internal static int ScaleByRank(int sn, int kb)
        {
            var rate = new decimal(100);
            if (sn < 0)
            {
                rate = new decimal(20);
            }
            else if (sn >= 50)
            {
                rate = new decimal(5);
            }
            else if (sn >= 45)
            {
                rate = new decimal(10);
            }
            else if (sn >= 40)
            {
                rate = new decimal(20);
            }
            else if (sn >= 35)
            {
                rate = new decimal(30);
            }
            else if (sn >= 30)
            {
                rate = new decimal(40);
            }
            else if (sn >= 25)
            {
                rate = new decimal(50);
            }
            else if (sn >= 20)
            {
                rate = new decimal(60);
            }
            else if (sn >= 15)
            {
                rate = new decimal(70);
            }
            else if (sn >= 10)
            {
                rate = new decimal(80);
            }

            return (int)((rate / new decimal(100)) * kb);
        }
    }
}
