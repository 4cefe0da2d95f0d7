// Stand-in for the DeviceId 5 Windows components (WmiDeviceIdComponent, NetworkAdapterDeviceIdComponent,
// SystemDriveSerialNumberDeviceIdComponent), which no registry serves: thin classes over DeviceId 6.11.
// The WMI reads need Windows; elsewhere GetValue throws and the caller turns that into text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;

namespace DeviceId.Components
{
    public class WmiDeviceIdComponent : DeviceIdComponent
    {
        public WmiDeviceIdComponent(string name, string wmiClass, string wmiProperty) : base(() => Read(wmiClass, wmiProperty)) { }

        /// <summary>The property's values over all instances of the class, sorted and joined with ','.</summary>
        internal static string Read(string wmiClass, string wmiProperty)
        {
            var values = new List<string>();
            using (var s = new ManagementObjectSearcher($"SELECT {wmiProperty} FROM {wmiClass}"))
            using (var all = s.Get())
            {
                foreach (ManagementBaseObject o in all)
                {
                    var v = o[wmiProperty]?.ToString();
                    if (!string.IsNullOrWhiteSpace(v)) values.Add(v.Trim());
                }
            }
            values.Sort(StringComparer.Ordinal);
            return string.Join(",", values);
        }
    }

    public class NetworkAdapterDeviceIdComponent : MacAddressDeviceIdComponent
    {
        public NetworkAdapterDeviceIdComponent(bool excludeWireless, bool excludeNonPhysical) : base(excludeWireless, excludeNonPhysical) { }
    }

    public class SystemDriveSerialNumberDeviceIdComponent : DeviceIdComponent
    {
        /// <summary>Serial number of the physical disk that holds the system drive (logical disk, partition, disk drive).</summary>
        public SystemDriveSerialNumberDeviceIdComponent() : base(Read) { }

        private static string Read()
        {
            var drive = Path.GetPathRoot(Environment.SystemDirectory).TrimEnd('\\');
            foreach (var part in Query($"ASSOCIATORS OF {{Win32_LogicalDisk.DeviceID='{drive}'}} WHERE ResultClass=Win32_DiskPartition"))
                foreach (var disk in Query($"ASSOCIATORS OF {{Win32_DiskPartition.DeviceID='{part["DeviceID"]}'}} WHERE ResultClass=Win32_DiskDrive"))
                    return disk["SerialNumber"]?.ToString().Trim();
            return null;
        }

        private static List<ManagementBaseObject> Query(string q)
        {
            using (var s = new ManagementObjectSearcher(q))
                return s.Get().Cast<ManagementBaseObject>().ToList();
        }
    }
}
