/*
 * Wraps a DeviceId WMI component built from three CachedModelText values, returning the exception
 * message as the value whenever the WMI read throws.
 */
using DeviceId.Components;
using System;

namespace Tool.Common
{
    internal class PrimaryWmiComponent : WmiDeviceIdComponent
    {
        public PrimaryWmiComponent() : base(CachedModelText.Tc, CachedModelText.Sk, CachedModelText.Vs) { }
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
