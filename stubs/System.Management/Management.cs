// Stand-in for WMI (System.Management) where there is none, as under Mono on Linux.
// It answers the WQL queries PassportPC makes from the files the Linux kernel exposes, under the
// root folder named by the environment variable WMI_ROOT (default "/"), read at each query.
// A file that is missing or can't be read gives no row or no property, never an exception.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            string root = Environment.GetEnvironmentVariable("WMI_ROOT") ?? "/";
            string wmiClass = Regex.Match(query, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            return new ManagementObjectCollection(new Machine(root).Rows(wmiClass.ToLowerInvariant()));
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> rows;

        internal ManagementObjectCollection(List<ManagementObject> rows)
        {
            this.rows = rows;
        }

        public IEnumerator GetEnumerator()
        {
            return rows.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>Null for a property the row lacks.</summary>
        public object this[string propertyName]
        {
            get { return properties.TryGetValue(propertyName, out object value) ? value : null; }
        }

        /// <summary>Sets the property only when there is a value for it.</summary>
        internal ManagementObject Set(string name, object value)
        {
            if (value != null) properties[name] = value;
            return this;
        }
    }

    /// <summary>The WMI classes PassportPC asks for, built from the files under one root folder.</summary>
    class Machine
    {
        readonly string root;

        internal Machine(string root)
        {
            this.root = root;
        }

        internal List<ManagementObject> Rows(string wmiClass)
        {
            var rows = new List<ManagementObject>();
            switch (wmiClass)
            {
                case "win32_operatingsystem":
                    var os = Fields(Read("etc/os-release"), '=');
                    var memory = Fields(Read("proc/meminfo"), ':');
                    rows.Add(new ManagementObject()
                        .Set("Caption", Value(os, "NAME"))
                        .Set("TotalVisibleMemorySize", Kilobytes(memory, "MemTotal"))
                        .Set("FreePhysicalMemory", Kilobytes(memory, "MemAvailable")));
                    break;
                case "win32_computersystem":
                    ulong? total = Kilobytes(Fields(Read("proc/meminfo"), ':'), "MemTotal");
                    rows.Add(new ManagementObject().Set("TotalPhysicalMemory", total * 1024));
                    break;
                case "win32_processor":
                    rows.AddRange(Processors());
                    break;
                case "win32_physicalmemory":
                    // Each SMBIOS type 17 entry is one memory device; its type byte is at offset 0x12.
                    foreach (string entry in Numbered("sys/firmware/dmi/entries", "17-"))
                    {
                        byte[] raw = ReadBytes(Path.Combine(entry, "raw"));
                        if (raw != null)
                            rows.Add(new ManagementObject().Set("SMBIOSMemoryType", raw.Length > 0x12 ? (uint?)raw[0x12] : null));
                    }
                    break;
                case "win32_videocontroller":
                    foreach (string card in Numbered("sys/class/drm", "card"))
                    {
                        var device = Fields(Read(Path.Combine(card, "device/uevent")), '=');
                        ulong? vram = Number(Read(Path.Combine(card, "device/mem_info_vram_total")));
                        string slot = Value(device, "PCI_SLOT_NAME");
                        // AdapterRAM is a uint32 in WMI, so a card past 4 GB stops at its top; stubs/registry.sh
                        // writes the full size into the driver key that PNPDeviceID leads to.
                        rows.Add(new ManagementObject()
                            .Set("Name", Value(device, "DRIVER"))
                            .Set("PNPDeviceID", slot == null ? null : @"PCI\" + slot)
                            .Set("AdapterRAM", (uint?)(vram > uint.MaxValue ? uint.MaxValue : vram)));
                    }
                    break;
            }
            return rows;
        }

        /// <summary>One row per physical id; without physical ids (Arm) one row for all processors.</summary>
        IEnumerable<ManagementObject> Processors()
        {
            string text = Read("proc/cpuinfo");
            if (text == null) yield break;
            var entries = Regex.Split(text.Trim(), @"\n\s*\n").Select(entry => Fields(entry, ':')).ToList();
            var sockets = entries.Where(entry => entry.ContainsKey("physical id")).GroupBy(entry => entry["physical id"]).ToList();
            if (sockets.Count == 0)
            {
                uint count = (uint)entries.Count(entry => entry.ContainsKey("processor"));
                yield return new ManagementObject()
                    .Set("Name", entries.Select(entry => Value(entry, "model name")).FirstOrDefault(name => name != null))
                    .Set("NumberOfCores", count)
                    .Set("NumberOfLogicalProcessors", count);
                yield break;
            }
            foreach (var socket in sockets)
            {
                var first = socket.First();
                yield return new ManagementObject()
                    .Set("Name", Value(first, "model name"))
                    .Set("NumberOfCores", (uint?)Number(Value(first, "cpu cores")))
                    .Set("NumberOfLogicalProcessors", (uint?)Number(Value(first, "siblings")));
            }
        }

        /// <summary>The folders named prefix + a number, in the order of that number.</summary>
        IEnumerable<string> Numbered(string folder, string prefix)
        {
            string[] found;
            try { found = Directory.GetDirectories(Path.Combine(root, folder), prefix + "*"); }
            catch { return Enumerable.Empty<string>(); }
            return found
                .Where(path => Regex.IsMatch(Path.GetFileName(path), "^" + Regex.Escape(prefix) + @"\d+$"))
                .OrderBy(path => ulong.Parse(Path.GetFileName(path).Substring(prefix.Length)));
        }

        string Read(string path)
        {
            try { return File.ReadAllText(Path.Combine(root, path)); }
            catch { return null; }
        }

        byte[] ReadBytes(string path)
        {
            try { return File.ReadAllBytes(Path.Combine(root, path)); }
            catch { return null; }
        }

        /// <summary>"key separator value" lines; os-release values lose their quotes.</summary>
        static Dictionary<string, string> Fields(string text, char separator)
        {
            var fields = new Dictionary<string, string>();
            foreach (string line in (text ?? "").Split('\n'))
            {
                int at = line.IndexOf(separator);
                string key = at > 0 ? line.Substring(0, at).Trim() : "";
                if (key.Length > 0 && !fields.ContainsKey(key))
                    fields[key] = line.Substring(at + 1).Trim().Trim('"');
            }
            return fields;
        }

        static string Value(Dictionary<string, string> fields, string key)
        {
            return fields.TryGetValue(key, out string value) ? value : null;
        }

        static ulong? Number(string text)
        {
            return ulong.TryParse((text ?? "").Trim(), out ulong number) ? number : (ulong?)null;
        }

        /// <summary>A meminfo line such as "MemTotal: 16384 kB", in KB as WMI gives it.</summary>
        static ulong? Kilobytes(Dictionary<string, string> memory, string key)
        {
            return Number(Value(memory, key)?.Split(' ')[0]);
        }
    }
}
