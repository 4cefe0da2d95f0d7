/*
 * Combines global switches and configuration flags into the static ShouldApply. ShouldApply ends
 * true only when GlobalState.A19, the IsMemEnabled check for ActivationMode 18, a non-null
 * AppConfig.C, and that object's C14, C15 and C24 flags all hold.
 */
using DwrUtility;
using Tool.Models;


namespace Tool.Common
{
    internal class FeatureGate
    {
        /// <summary>
        /// Shared static result that holds the outcome of the last Evaluate call; it is false
        /// before any call is made.
        /// </summary>
        internal static bool ShouldApply { get; set; }

        internal static void Evaluate(SiteSettings m)
        {
            // Cleared first so that a true left by an earlier call cannot survive an evaluation
            // that fails any check below.
            ShouldApply = false;
            if (!GlobalState.A19)
            {
                return;
            }
            if (!CommonExtensions.IsMemEnabled((ActivationMode)18))
            {
                return;
            }
            var x = AppConfig.C;
            // A null AppConfig.C means the feature does not apply, not an error.
            if (x == null)
            {
                return;
            }
            if (!x.C14)
            {
                return;
            }
            if (!x.C15)
            {
                return;
            }
            if (!x.C24)
            {
                return;
            }
            // Reached only when every earlier check has passed.
            ShouldApply = true;

        }
    }

}
