/*
 * Wraps the DeviceId system drive serial component, returning the exception message as the value
 * when reading the serial throws.
 */
using DeviceId.Components;
using System;

namespace Tool.Common
{
    internal class SystemDriveSerialComponent : SystemDriveSerialNumberDeviceIdComponent
    {
        internal string GetValueOrError()
        {
            try
            {
                return GetValue();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
