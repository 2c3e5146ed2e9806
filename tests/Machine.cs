/*
 * Writes fake machine descriptions into a unique temp folder and points ATLAS_MACHINE at it, so
 * the scan and the monitor read these files instead of live data. Tests chain File, Wmi and Acpi
 * calls, can overwrite a file later and rescan, and Dispose removes the folder. The description
 * lines read "Property = value" or "Property : type = value", with a blank line between instances.
 */
using System;
using System.IO;

namespace AtlasNebula.Tests
{
    /// <summary>A machine description written by a test into a folder of its own, used through ATLAS_MACHINE.</summary>
    internal sealed class Machine : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps the folders of different tests apart.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "atlas-machine-" + Guid.NewGuid().ToString("N"));

        public Machine()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("ATLAS_MACHINE", Root);
            // Also resets the language, so that strings looked up through Loc match in each test
            // that builds a Machine.
            Loc.Set(0);
        }

        /// <summary>Writes a file of the description; the path uses '/'.</summary>
        public Machine File(string path, string text)
        {
            string full = Path.Combine(Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            // Removes carriage returns so descriptions keep bare \n line endings. WriteAllText
            // replaces an existing file, which is how tests change one class between scans.
            System.IO.File.WriteAllText(full, text.Replace("\r", ""));
            return this;
        }

        /// <summary>
        /// The Win32 classes go under wmi/root/cimv2, and the battery and storage-driver classes go
        /// under wmi/root/wmi.
        /// </summary>
        public Machine Wmi(string cls, string text) { return File("wmi/root/cimv2/" + cls + ".txt", text); }
        public Machine Acpi(string cls, string text) { return File("wmi/root/wmi/" + cls + ".txt", text); }

        /// <summary>A laptop with one CPU, one module in two slots, one NVMe drive and a battery.</summary>
        public static Machine Laptop()
        {
            // PCSystemType 2 and chassis 10 both mark a laptop. A full charge of 47000 against a
            // design of 50000 gives the 94% battery health that the scan tests expect.
            return new Machine()
                .Wmi("Win32_ComputerSystem", "Manufacturer = Acme\nModel = Book 14\nPCSystemType : uint16 = 2")
                .Wmi("Win32_SystemEnclosure", "ChassisTypes : uint16[] = 10")
                .Wmi("Win32_Processor", "Name = 12th Gen Intel(R) Core(TM) i7-12700H\nNumberOfCores : uint32 = 14\nNumberOfLogicalProcessors : uint32 = 20\nMaxClockSpeed : uint32 = 2300")
                .Wmi("Win32_OperatingSystem", "Caption = Microsoft Windows 11 Pro\nBuildNumber = 22631\nOSArchitecture = 64-bit\nInstallDate : datetime = 20220601120000.000000+000\nTotalVisibleMemorySize : uint64 = 16000000\nFreePhysicalMemory : uint64 = 8000000")
                .Wmi("Win32_PhysicalMemory", "DeviceLocator = DIMM 0\nManufacturer = Samsung\nPartNumber = M425R2GA3BB0\nCapacity : uint64 = 17179869184\nSpeed : uint32 = 4800\nConfiguredClockSpeed : uint32 = 4800")
                .Wmi("Win32_PhysicalMemoryArray", "MemoryDevices : uint16 = 2")
                .Wmi("Win32_BIOS", "Manufacturer = Acme\nSerialNumber = AC1234567")
                .Wmi("Win32_DiskDrive", "Index : uint32 = 0\nModel = Acme NVMe 512\nSize : uint64 = 512110190592\nStatus = OK\nPNPDeviceID = SCSI\\DISK&VEN_NVME\\0")
                .File("wmi/root/Microsoft/Windows/Storage/MSFT_PhysicalDisk.txt", "DeviceId = 0\nMediaType : uint16 = 4\nBusType : uint16 = 17")
                .Wmi("Win32_Battery", "Name = Acme cell\nEstimatedChargeRemaining : uint16 = 80\nChemistry : uint16 = 6")
                .Acpi("BatteryStaticData", "DesignedCapacity : uint32 = 50000")
                .Acpi("BatteryFullChargedCapacity", "FullChargedCapacity : uint32 = 47000");
        }

        public void Dispose()
        {
            // Errors during deletion are ignored, so cleanup cannot fail a test.
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}
