/*
 * Holds five RuleSet values that Apply rebuilds from pairs of SiteSettings fields, C2/C3 through
 * C10/C11, each pair with its own built-in default list. Apply clears all five first. A null
 * settings object, a failed A10, A15 or A9 check, or the ActivationMode 18 condition therefore
 * leaves every property null. Readers use Primary through Quinary until the next Apply call.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using DwrUtility;
using Tool.Models;

namespace Tool.Common
{
    internal class RuleCache
    {
        private static RuleSet _primary;
        private static RuleSet _secondary;
        private static RuleSet _tertiary;
        private static RuleSet _quaternary;
        private static RuleSet _quinary;

        internal static void Apply(SiteSettings m)
        {
            _quinary = null;
            _quaternary = null;
            _tertiary = null;
            _secondary = null;
            _primary = null;

            if (m == null)
            {
                return;
            }

            if (GlobalState.A10 == IntegerValues.EighthValue)
            {
                if (GlobalState.A15)
                {
                    return;
                }

                List<ItemRecord> collect = GlobalState.A9.OrderBy(p => p.Id.ToSqlGui()).ToList();
                // Compares a slice of one sorted record's B with a slice of another record's Id. A
                // mismatch leaves all five sets null.
                if (collect[IntegerValues.SecondValue].B.Substring(IntegerValues.SeventhValue, IntegerValues.EighthValue) != collect[IntegerValues.SeventhValue].Id.ToString().Substring(IntegerValues.SeventhValue, IntegerValues.EighthValue))
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // When IsMemEnabled holds for ActivationMode 18 and both C14 and C18 are set, all five
            // rule sets stay null.
            if (CommonExtensions.IsMemEnabled((ActivationMode)18) && AppConfig.C.C14 && AppConfig.C.C18)
            {
                return;
            }

            // Primary's built-in list is PageExtensions.All. The other four use Resource025
            // through Resource028, in order.
            _primary = BuildRuleSet(m.C2, m.C3, PageExtensions.All);
            _secondary = BuildRuleSet(m.C4, m.C5, ResourceCatalog.Resource025);
            _tertiary = BuildRuleSet(m.C6, m.C7, ResourceCatalog.Resource026);
            _quaternary = BuildRuleSet(m.C8, m.C9, ResourceCatalog.Resource027);
            _quinary = BuildRuleSet(m.C10, m.C11, ResourceCatalog.Resource028);
        }

        internal static RuleSet Primary { get { return _primary; } }
        internal static RuleSet Secondary { get { return _secondary; } }
        internal static RuleSet Tertiary { get { return _tertiary; } }
        internal static RuleSet Quaternary { get { return _quaternary; } }
        internal static RuleSet Quinary { get { return _quinary; } }

        /// <summary>
        /// v picks the source. 1 uses the built-in list def and sets IsBuiltIn; 2 uses the user text t.
        /// Both are split on '|'. Any other value, including zero or negative, gives Mode 0 and a
        /// null List.
        /// </summary>
        private static RuleSet BuildRuleSet(int v, string t, string def)
        {
            // A RuleSet with Mode 0 is still a non-null object, so only Apply's early returns
            // leave a property null.
            if (v <= 0)
            {
                return new RuleSet { Mode = 0, IsBuiltIn = false, List = null };
            }

            if (v == 1)
            {
                RuleSet rules = new RuleSet();
                rules.Mode = 1;
                rules.IsBuiltIn = true;
                rules.List = def.SplitNull('|');
                return rules;
            }

            if (v == 2)
            {
                RuleSet rules = new RuleSet();
                rules.Mode = 2;
                rules.IsBuiltIn = false;
                rules.List = t.SplitNull('|');
                return rules;
            }

            return new RuleSet { Mode = 0, IsBuiltIn = false, List = null };
        }
    }
}
