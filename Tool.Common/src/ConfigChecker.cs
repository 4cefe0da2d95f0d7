/*
 * Reports whether ConfigValidator.B accepts the four cached text values, as a single configuration
 * check.
 */
using DwrUtility;
using System.Timers;

namespace Tool.Common
{
    internal class ConfigChecker
    {
        internal static bool IsConfigured()
        {
            return ConfigValidator.B(LazyTextStore.CachedTextT20, LazyTextStore.CachedTextT21, LazyTextStore.CachedTextT22, LazyTextStore.CachedTextT23);
        }
    }
}
