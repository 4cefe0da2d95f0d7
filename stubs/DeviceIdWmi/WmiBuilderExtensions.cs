// Stand-in for DeviceId 5's processor and motherboard components (DeviceIdBuilder.AddProcessorId/AddMotherboardSerialNumber),
// which DeviceId 6 moved to a Windows package no registry here serves: the same WMI values, blank where WMI is missing.
using System;
using System.Linq;
using System.Management;
using DeviceId.Components;

namespace DeviceId
{
    public static class WmiBuilderExtensions
    {
        public static DeviceIdBuilder AddProcessorId(this DeviceIdBuilder builder)
        {
            return builder.AddComponent("ProcessorId", new DeviceIdComponent(() => Wmi("Win32_Processor", "ProcessorId")));
        }

        public static DeviceIdBuilder AddMotherboardSerialNumber(this DeviceIdBuilder builder)
        {
            return builder.AddComponent("MotherboardSerialNumber", new DeviceIdComponent(() => Wmi("Win32_BaseBoard", "SerialNumber")));
        }

        private static string Wmi(string cls, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher($"SELECT {property} FROM {cls}"))
                {
                    return string.Join(",", searcher.Get().Cast<ManagementBaseObject>().Select(o => o[property]?.ToString()));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
