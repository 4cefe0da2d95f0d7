/*
 * Reads the operating system's full name through ComputerInfo, returning the exception message
 * instead when the read throws.
 */
using Microsoft.VisualBasic.Devices;
using System;

namespace Tool.Common
{
    internal class OsFullNameProbe
    {
        internal static string GetOsFullNameOrError()
        {
            try
            {
                return new ComputerInfo().OSFullName;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
