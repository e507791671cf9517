using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The tests share Form1's working directory and the process-wide WMI_ROOT and registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PassportPC.Tests
{
    /// <summary>
    /// Every test starts from one described machine: WMI_ROOT points the WMI stand-in at files written
    /// here, and MONO_REGISTRY_PATH at a registry of the tests' own, set before Mono first reads it.
    /// </summary>
    public class FormTests
    {
        /// <summary>
        /// The machine root under Temp is rebuilt for every test, but the registry folder is never
        /// deleted, so registry keys carry over from one test to the next.
        /// </summary>
        static readonly string Temp = Path.Combine(Path.GetTempPath(), "PassportPC.Tests");
        const string CurrentVersion = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        /// <summary>
        /// Used both as the PCI device's Driver value and as the name of the class subkey, which
        /// ties the device to the key holding its memory size.
        /// </summary>
        const string DisplayDriver = @"{4d36e968-e325-11ce-bfc1-08002be10318}\0000";
        readonly string root = Path.Combine(Temp, "machine");

        public FormTests()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Temp, "registry"));
            Environment.SetEnvironmentVariable("WMI_ROOT", root);
            // Clearing the root removes files that an earlier test changed, such as memory
            // modules, so every test reads the same files.
            if (Directory.Exists(root)) Directory.Delete(root, true);

            Write("etc/os-release", "NAME=\"Test OS\"\nVERSION=\"7 (test)\"\n");
            Write("proc/cpuinfo", "processor\t: 0\nmodel name\t: Test CPU 8000\nphysical id\t: 0\nsiblings\t: 16\ncpu cores\t: 8\n");
            Write("proc/meminfo", "MemTotal:       16777216 kB\nMemFree:         1048576 kB\nMemAvailable:    8388608 kB\n");
            // A single module, whose RAM line the first test expects to show as DDR4.
            MemoryModules(26);
            Write("sys/class/drm/card0/device/uevent", "DRIVER=testgpu\nPCI_SLOT_NAME=0000:01:00.0\n");
            // 17179869184 bytes is 16 GB, which is above uint.MaxValue, so AdapterRAM is capped
            // and the 16 ГБ shown must come from the registry.
            Write("sys/class/drm/card0/device/mem_info_vram_total", "17179869184\n");
            // CreateSubKey also opens an existing key, so it restores this key after the fallback
            // test has deleted it.
            Registry.LocalMachine.CreateSubKey(CurrentVersion).SetValue("DisplayVersion", "7 (test)");
            // WMI's AdapterRAM stops at 4 GB; the card's driver key holds its 16 GB.
            Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Enum\PCI\0000:01:00.0").SetValue("Driver", DisplayDriver);
            Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Class\" + DisplayDriver).SetValue("HardwareInformation.qwMemorySize", 17179869184L, RegistryValueKind.QWord);
        }

        [Fact]
        public void PassportWindowShowsTheDescribedMachine()
        {
            using (var form = new Form1())
            {
                // The expected text is the os-release NAME followed by the registry's
                // DisplayVersion.
                Assert.Equal("Test OS 7 (test)", Text(form, "lblWindows"));
                Assert.Equal("ПРОЦЕССОР:       Test CPU 8000", Text(form, "lblCpu"));
                Assert.Equal("ЯДРА / ПОТОКИ:   8 Ядер / 16 Потоков", Text(form, "lblCpuThreads"));
                // The number of running processes depends on the host, so only the shape of the
                // line is checked.
                Assert.Matches(@"^ПРОЦЕССЫ: +\d+ активно$", Text(form, "lblProcesses"));
                Assert.Matches(@"^ОЗУ \(RAM\): +\d+ ГБ \(DDR4\) - занято \d+% ", Text(form, "lblRam"));
                Assert.Equal("ВИДЕОКАРТА:      testgpu", Text(form, "lblGpu"));
                Assert.Equal("ВИДЕОПАМЯТЬ:     16 ГБ", Text(form, "lblGpuRam"));
            }
        }

        [Fact]
        public void ReportWritesTxtAndHtmlWithTheSpeedScore()
        {
            string folder = Path.Combine(Temp, "report");
            Directory.CreateDirectory(folder);
            string before = Directory.GetCurrentDirectory();
            // The form writes its reports relative to the current directory, which is why the
            // files are read back from this folder afterwards.
            Directory.SetCurrentDirectory(folder);
            try
            {
                using (var form = new Form1())
                {
                    Assert.Equal("HTML и TXT отчёты успешно созданы!", ClickReport(form));
                    // A folder no one can write to: the click shows the error instead of throwing.
                    Directory.SetCurrentDirectory("/proc");
                    // The files from the first click stay in the folder, so they are still there
                    // to be read below.
                    Assert.StartsWith("Не удалось создать отчёт: ", ClickReport(form));
                }
                string[] txt = File.ReadAllLines(Path.Combine(folder, "PassportPC.txt"));
                Assert.Equal(new[] { "ПАСПОРТ ПК", "", "Test OS 7 (test)", "Test CPU 8000", "8 Ядер / 16 Потоков" }, txt.Take(5));
                Assert.Contains("(DDR4)", txt[6]);
                Assert.Equal(new[] { "testgpu", "16 ГБ" }, txt.Skip(8).Take(2));

                string html = File.ReadAllText(Path.Combine(folder, "PassportPC.html"));
                Assert.Contains("<div class='os'>Test OS 7 (test)</div>", html);
                Assert.Contains("<p><b>Видеокарта:</b> testgpu</p>", html);
                // 8 cores / 16 threads, 8 GB free, 16 GB of video memory and the disk defaults.
                Assert.Contains("Скорость: 144 Км/ч", html);
            }
            finally
            {
                // Restores the directory even when an assertion fails, so that later tests do not
                // run in /proc.
                Directory.SetCurrentDirectory(before);
            }
        }

        [Fact]
        public void ThemeBoxSwitchesBetweenLightAndDark()
        {
            using (var form = new Form1())
            {
                // Each change of Checked is followed by colour checks, so both directions of the
                // switch are covered.
                var box = Field<CheckBox>(form, "chkDark");
                box.Checked = false;
                AssertTheme(form, Color.FromArgb(240, 242, 245), Color.White, Color.Black);
                box.Checked = true;
                AssertTheme(form, Color.FromArgb(32, 32, 32), Color.FromArgb(45, 48, 56), Color.White);
            }
        }

        [Fact]
        public void FooterLinksCarryTheirUrls()
        {
            using (var form = new Form1())
            {
                var footer = Field<LinkLabel>(form, "footer");
                // Each link's Start and Length index into the footer text, which pairs the visible
                // words with their LinkData.
                var links = footer.Links.Cast<LinkLabel.Link>()
                    .Select(link => footer.Text.Substring(link.Start, link.Length) + " " + link.LinkData);
                Assert.Equal(new[]
                {
                    "Сайт https://blog.example/",
                    "Дзен Блог https://blog.example/q7ky",
                    "Телеграмм https://blog.example/id8q"
                }, links);
            }
        }

        [Fact]
        public void MemoryTypeComesFromTheFirstModuleWithAKnownCode()
        {
            // The first code is not one the form knows, so the second module sets the type and the
            // third is never reached.
            MemoryModules(2, 34, 26);
            using (var form = new Form1())
                Assert.Contains("(DDR5)", Text(form, "lblRam"));

            MemoryModules(30);
            using (var form = new Form1())
                Assert.Contains("(LPDDR4)", Text(form, "lblRam"));

            // When no code is known, the line falls back to the generic (RAM).
            MemoryModules(2, 0);
            using (var form = new Form1())
                Assert.Contains("(RAM)", Text(form, "lblRam"));
        }

        [Fact]
        public void OsLineFallsBackWhenTheRegistryKeyIsMissing()
        {
            // Deletes the key that the constructor created; the next test's constructor creates it
            // again.
            Registry.LocalMachine.DeleteSubKeyTree(CurrentVersion);
            using (var form = new Form1())
                Assert.Equal("Не понятно", Text(form, "lblWindows"));
        }

        void AssertTheme(Form1 form, Color body, Color panel, Color text)
        {
            // The colours are compared by their ARGB values, because Color equality also compares
            // names, so Color.White would not equal the same colour built from numbers.
            Assert.Equal(body.ToArgb(), form.BackColor.ToArgb());
            Assert.Equal(body.ToArgb(), Field<Panel>(form, "body").BackColor.ToArgb());
            foreach (string name in new[] { "panelOs", "panelCpu", "panelRamDisk", "panelGpu" })
                Assert.Equal(panel.ToArgb(), Field<Panel>(form, name).BackColor.ToArgb());
            foreach (string name in new[] { "lblCpu", "lblRam", "lblGpuRam" })
                Assert.Equal(text.ToArgb(), Field<Label>(form, name).ForeColor.ToArgb());
            // The OS label keeps the same blue in both themes.
            Assert.Equal(Color.FromArgb(0, 102, 204).ToArgb(), Field<Label>(form, "lblWindows").ForeColor.ToArgb());
        }

        /// <summary>One SMBIOS memory device entry per code, its type byte at offset 0x12.</summary>
        void MemoryModules(params byte[] codes)
        {
            string entries = Path.Combine(root, "sys/firmware/dmi/entries");
            // Clears the modules written earlier, for example by the constructor, so that only the
            // codes passed here remain.
            if (Directory.Exists(entries)) Directory.Delete(entries, true);
            for (int i = 0; i < codes.Length; i++)
            {
                var raw = new byte[0x28];
                raw[0] = 17;
                raw[0x12] = codes[i];
                string entry = Directory.CreateDirectory(Path.Combine(entries, "17-" + i)).FullName;
                File.WriteAllBytes(Path.Combine(entry, "raw"), raw);
            }
        }

        void Write(string path, string text)
        {
            string file = Path.Combine(root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        static T Field<T>(Form1 form, string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static string Text(Form1 form, string label)
        {
            return Field<Label>(form, label).Text;
        }

        /// <summary>Clicks the report button and returns the text of the message box it opens, closing it.</summary>
        static string ClickReport(Form1 form)
        {
            string message = null;
            // The WinForms timer ticks on the UI thread, and the modal message box keeps pumping
            // messages while the handler waits, so the tick can read and close the box.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The list is copied first, because closing a form changes OpenForms.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(open => open != form).ToList())
                    {
                        // Mono's message box keeps its text in msgbox_text.
                        message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        box.Close();
                    }
                };
                timer.Start();
                // The handler returns only after its message box has been closed; if no box opens,
                // message stays null.
                typeof(Form1).GetMethod("BtnReport_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { null, EventArgs.Empty });
            }
            return message;
        }
    }
}
