/*
 * Runs AuthValidator on the worker argument's string form and packs the result flag and its output
 * message into one pair.
 */
using DwrUtility;
using System.ComponentModel;

namespace Tool.Handler
{
    internal static class WorkerArgsExtensions
    {
        internal static KeyValue<bool, string> ValidateRegistration(this DoWorkEventArgs e)
        {
            AuthValidator rh = new AuthValidator();
            var flag = rh.Validate(e.Argument.ToString(), out string s);
            return new KeyValue<bool, string>(flag, s);
        }
    }
}
