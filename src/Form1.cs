/*
 * Builds a fixed-size window, fills its labels once at construction from WMI queries, the
 * registry, drive info and the Visual Basic ComputerInfo helper, then applies the colour theme.
 * Each loader keeps its text in a string field as well as showing it on a label. The report button
 * reuses those fields to write a plain text file and an HTML page. The HTML writer also queries
 * the hardware again on its own to compute a speed score, which the page shows in an animated
 * bubble. Theme changes recolour the panels through one shared helper, and footer links open
 * through the shell.
 */
using System;
using System.Drawing;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using Microsoft.VisualBasic.Devices;

namespace PassportPC
{
    public class Form1 : Form
    {
        /// <summary>
        /// Value labels filled by the Load methods; LoadCpu and LoadGpu swallow errors silently, so
        /// their labels stay empty on failure, while the other loaders write an error text instead.
        /// </summary>
        Label lblWindows, lblCpu, lblCpuThreads, lblProcesses, lblRam, lblDisk, lblGpu, lblGpuRam;
        Panel header, body;
        Panel panelOs, panelCpu, panelRamDisk, panelGpu;
        Label title, lblMainHeader;
        LinkLabel footer;
        Button btnReport;
        CheckBox chkDark;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Starts true to match chkDark's initial Checked state, so the ApplyTheme call in the
        /// constructor paints the dark scheme that the checkbox already shows.
        /// </summary>
        bool darkTheme = true;

        /// <summary>
        /// Report text shared between the loaders and both report writers; a field stays an empty
        /// string when its query fails or returns nothing, which gives a blank line in the TXT
        /// report and an empty element in the HTML.
        /// </summary>
        string osInfo = "", cpuInfo = "", cpuThreadInfo = "", processInfo = "";
        string ramInfo = "", diskInfo = "", gpuInfo = "";
        string gpuRamInfo = "";
        /// <summary>
        /// Starts as "C" and is replaced by LoadDisk with the first letter of the system
        /// directory's root; only the disk label and the HTML report use it.
        /// </summary>
        string driveLetter = "C";

        public Form1()
        {
            // The order matters: the loaders write into labels that BuildUI creates, and
            // ApplyTheme recolours controls that must already exist, so moving either call earlier
            // would dereference null fields.
            BuildUI();
            LoadInfo();
            ApplyTheme();
        }

        private void BuildUI()
        {
            Text = "Паспорт ПК";
            Width = 780;
            Height = 720;            
            // Every control below is placed at absolute pixel positions; the fixed border and the
            // missing maximize box keep the window at 780 by 720.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;

            try
            {
                // The window icon is the running executable's associated icon; any failure leaves
                // the default icon because the catch is empty.
                string exePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                this.Icon = Icon.ExtractAssociatedIcon(exePath);
            }
            catch { }

            header = new Panel
            {
                Dock = DockStyle.Top,
                Height = 55
            };
            Controls.Add(header);

            title = new Label
            {
                Text = "Паспорт ПК",
                Font = new Font("Segoe UI", 16, FontStyle.Bold),
                AutoSize = true,
                Left = 15,
                Top = 10
            };
            header.Controls.Add(title);

            chkDark = new CheckBox
            {
                Text = "Тёмная тема",
                Checked = true,
                BackColor = Color.Transparent,
                Left = 580,
                Top = 18
            };
            chkDark.CheckedChanged += ChkDark_CheckedChanged;
            header.Controls.Add(chkDark);

            // AutoScroll lets the body scroll when children reach past its visible area, for
            // example the footer, which ends at 665 pixels.
            body = new Panel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true
            };
            Controls.Add(body);

            lblMainHeader = new Label
            {
                Text = "ОСНОВНАЯ ИНФОРМАЦИЯ О ПК",
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                AutoSize = true,
                Left = 20,
                Top = 60
            };
            body.Controls.Add(lblMainHeader);

            // --- ПАНЕЛЬ ОС ---
            panelOs = new Panel
            {
                Left = 20,
                Top = 90,
                Width = 720,
                Height = 100,
                BorderStyle = BorderStyle.FixedSingle
            };
            body.Controls.Add(panelOs);

            Label lblHeaderOs = new Label
            {
                Text = "ОПЕРАЦИОННАЯ СИСТЕМА",
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                AutoSize = true,
                Left = 15,
                Top = 10
            };
            panelOs.Controls.Add(lblHeaderOs);

            lblWindows = new Label
            {
                AutoSize = false,
                Left = 15,
                Top = 35,
                Width = 680,
                Height = 30,
                Font = new Font("Segoe UI", 18, FontStyle.Bold),
                ForeColor = Color.FromArgb(0, 102, 204)
            };
            // lblWindows keeps this blue in both themes because SetPanelTheme skips it.
            panelOs.Controls.Add(lblWindows);

            // --- ПАНЕЛЬ ПРОЦЕССОРА ---
            panelCpu = new Panel
            {
                Left = 20,
                Top = 200,
                Width = 720,
                Height = 120,
                BorderStyle = BorderStyle.FixedSingle
            };
            body.Controls.Add(panelCpu);

            // Rows sit 30 pixels apart, at 12, 42 and 72, so the third 24-pixel label ends at 96,
            // inside the 120-pixel panel.
            int cpuY = 12;
            lblCpu = CreateInfoLabel(15, cpuY);
            panelCpu.Controls.Add(lblCpu);
            cpuY += 30;

            lblCpuThreads = CreateInfoLabel(15, cpuY);
            panelCpu.Controls.Add(lblCpuThreads);
            cpuY += 30;

            lblProcesses = CreateInfoLabel(15, cpuY);
            panelCpu.Controls.Add(lblProcesses);

            // --- ПАНЕЛЬ ОЗУ И ДИСКА ---
            panelRamDisk = new Panel
            {
                Left = 20,
                Top = 330,
                Width = 720,
                Height = 90,
                BorderStyle = BorderStyle.FixedSingle
            };
            body.Controls.Add(panelRamDisk);

            // Rows at 12 and 44 with 24-pixel labels end at 68, inside the 90-pixel panel; the GPU
            // panel below uses the same spacing.
            int ramDiskY = 12;
            lblRam = CreateInfoLabel(15, ramDiskY);
            panelRamDisk.Controls.Add(lblRam);
            ramDiskY += 32;

            lblDisk = CreateInfoLabel(15, ramDiskY);
            panelRamDisk.Controls.Add(lblDisk);

            // --- ПАНЕЛЬ ВИДЕО ---
            panelGpu = new Panel
            {
                Left = 20,
                Top = 430,
                Width = 720,
                Height = 90,
                BorderStyle = BorderStyle.FixedSingle
            };
            body.Controls.Add(panelGpu);

            int gpuY = 12;
            lblGpu = CreateInfoLabel(15, gpuY);
            panelGpu.Controls.Add(lblGpu);
            gpuY += 32;

            lblGpuRam = CreateInfoLabel(15, gpuY);
            panelGpu.Controls.Add(lblGpuRam);

            btnReport = new Button
            {
                Text = "Сформировать отчёт (HTML / TXT)",
                Width = 720,
                Height = 40,
                Left = 20,
                Top = 545,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 10, FontStyle.Bold)
            };
            btnReport.Click += BtnReport_Click;
            body.Controls.Add(btnReport);

            // Three lines separated by CR LF are centred in a fixed 720 by 55 box; link ranges are
            // added afterwards by searching this text.
            footer = new LinkLabel
            {
                Text = "Программа Паспорт вашего ПК для читателей Журнала Пример\r\nВерсия 1.0.0\r\nСайт | Дзен Блог | Телеграмм",
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Width = 720,
                Height = 55,
                Top = 610,
                Left = 20,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };

            // Each link range comes from searching the footer text for its word; if a word in Text
            // is changed without its search string, IndexOf returns -1 and that link is left out.
            // The URL is stored as LinkData, which Footer_LinkClicked reads.
            string linkText = footer.Text;
            int start1 = linkText.IndexOf("Сайт");
            int start2 = linkText.IndexOf("Дзен Блог");
            int start3 = linkText.IndexOf("Телеграмм");

            if (start1 != -1) footer.Links.Add(start1, "Сайт".Length, "https://blog.example/");
            if (start2 != -1) footer.Links.Add(start2, "Дзен Блог".Length, "https://blog.example/q7ky");
            if (start3 != -1) footer.Links.Add(start3, "Телеграмм".Length, "https://blog.example/id8q");

            footer.LinkClicked += Footer_LinkClicked;
            body.Controls.Add(footer);
        }

        /// <summary>
        /// Shared factory for the value rows; with AutoSize off, long text is clipped at 690 pixels
        /// instead of widening the label.
        /// </summary>
        Label CreateInfoLabel(int x, int y)
        {
            return new Label
            {
                Left = x,
                Top = y,
                Width = 690,
                Height = 24,
                AutoSize = false,
                Font = new Font("Segoe UI", 10, FontStyle.Bold)
            };
        }

        /// <summary>
        /// Each loader catches its own exceptions, so one failing source does not stop the loaders
        /// after it.
        /// </summary>
        void LoadInfo()
        {
            LoadWindows();
            LoadCpu();
            LoadRam();
            LoadDisk();
            LoadGpu();
        }

        void LoadWindows()
        {
            try
            {
                string caption = "";
                string display = "";

                // Only the first operating system object is read; the loop breaks after taking
                // Caption.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

                foreach (ManagementObject os in searcher.Get())
                {
                    caption = Convert.ToString(os["Caption"]);
                    break;
                }

                // If the key is missing, the exception lands in the catch and the label shows the
                // fallback text; a missing value leaves the display version empty.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                    display = Convert.ToString(key.GetValue("DisplayVersion"));

                // "Microsoft " is removed and the display version appended, e.g. caption
                // "Microsoft Windows 10 Pro" with an empty display version gives "Windows 10 Pro "
                // with a trailing space.
                osInfo = caption.Replace("Microsoft ", "") + " " + display;

                lblWindows.Text = osInfo;
            }
            catch
            {
                lblWindows.Text = "Не понятно";
            }
        }

        void LoadCpu()
        {
            try
            {
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher("SELECT * FROM Win32_Processor");

                // Every processor object overwrites the same fields and labels, so on a machine
                // that reports several processors the last one is shown.
                foreach (ManagementObject cpu in searcher.Get())
                {
                    cpuInfo = Convert.ToString(cpu["Name"]);
                    string cores = Convert.ToString(cpu["NumberOfCores"]);
                    string threads = Convert.ToString(cpu["NumberOfLogicalProcessors"]);
                    cpuThreadInfo = cores + " Ядер / " + threads + " Потоков";
                    // Counts the processes visible at load time; the number is not refreshed
                    // later.
                    processInfo = Process.GetProcesses().Length.ToString() + " активно";

                    lblCpu.Text = "ПРОЦЕССОР:       " + cpuInfo;
                    lblCpuThreads.Text = "ЯДРА / ПОТОКИ:   " + cpuThreadInfo;
                    lblProcesses.Text = "ПРОЦЕССЫ:        " + processInfo;
                }
            }
            catch { }
        }

        void LoadRam()
        {
            try
            {
                // ComputerInfo reports bytes; dividing by 1024 three times gives GiB, e.g.
                // 17,179,869,184 bytes becomes 16.0.
                ComputerInfo info = new ComputerInfo();

                double totalGB = info.TotalPhysicalMemory / 1024.0 / 1024.0 / 1024.0;
                double freeGB = info.AvailablePhysicalMemory / 1024.0 / 1024.0 / 1024.0;
                double usedGB = totalGB - freeGB;

                double percentUsed = usedGB * 100.0 / totalGB;

                string memoryType = "RAM";
                // Stops at the first module with a recognised code. SMBIOSMemoryType is checked
                // before the older MemoryType, and a null property counts as 0, which matches no
                // case. If no module matches, the text stays "RAM".
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT SMBIOSMemoryType, MemoryType FROM Win32_PhysicalMemory");

                foreach (ManagementObject m in searcher.Get())
                {
                    int smbiosCode = Convert.ToInt32(m["SMBIOSMemoryType"] ?? 0);
                    if (smbiosCode == 24) { memoryType = "DDR3"; break; }
                    if (smbiosCode == 26) { memoryType = "DDR4"; break; }
                    if (smbiosCode == 30) { memoryType = "LPDDR4"; break; }
                    if (smbiosCode == 34) { memoryType = "DDR5"; break; }

                    int memoryCode = Convert.ToInt32(m["MemoryType"] ?? 0);
                    if (memoryCode == 20) { memoryType = "DDR"; break; }
                    if (memoryCode == 21) { memoryType = "DDR2"; break; }
                }

                // Example: 16 GiB total and 4 free give "16 ГБ (DDR4) - занято 75% (12.0 ГБ)"; the
                // decimal separator follows the current culture.
                ramInfo = totalGB.ToString("F0")
                          + " ГБ (" + memoryType + ") - занято "
                          + percentUsed.ToString("F0")
                          + "% (" + usedGB.ToString("F1") + " ГБ)";
                lblRam.Text = "ОЗУ (RAM):       " + ramInfo;
            }
            catch
            {
                lblRam.Text = "ОЗУ (RAM):       Ошибка чтения";
            }
        }

        void LoadDisk()
        {
            try
            {
                string windowsPath = Environment.SystemDirectory;
                string root = Path.GetPathRoot(windowsPath);

                // The letter is the root's first character, e.g. "C:\" gives "C"; ToUpper covers a
                // lowercase root.
                driveLetter = root.Substring(0, 1).ToUpper();
                DriveInfo drive = new DriveInfo(root);

                double totalGB = drive.TotalSize / 1024.0 / 1024.0 / 1024.0;
                double freeGB = drive.AvailableFreeSpace / 1024.0 / 1024.0 / 1024.0;
                // Used space is the total minus the space available to the current user, so a disk
                // quota raises the used figure.
                double usedGB = totalGB - freeGB;
                double percentUsed = usedGB * 100.0 / totalGB;

                diskInfo = totalGB.ToString("F0") + " ГБ - занято " + percentUsed.ToString("F0") + "% (" + usedGB.ToString("F1") + " ГБ)";

                lblDisk.Text = "СИСТЕМНЫЙ ДИСК (" + driveLetter + ":): " + diskInfo;
            }
            catch
            {
                lblDisk.Text = "СИСТЕМНЫЙ ДИСК: Ошибка чтения";
            }
        }

        void LoadGpu()
        {
            try
            {
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher(
                        "SELECT * FROM Win32_VideoController");

                foreach (ManagementObject gpu in searcher.Get())
                {
                    // Only the first video controller is shown because the loop breaks after it.
                    gpuInfo = Convert.ToString(gpu["Name"]);

                    ulong ramBytes = AdapterMemory(gpu);
                    // F0 rounds to whole GiB, e.g. 8,589,934,592 bytes gives "8 ГБ"; a card that
                    // reports nothing gives "0 ГБ".
                    gpuRamInfo = (ramBytes / 1024.0 / 1024.0 / 1024.0).ToString("F0") + " ГБ";

                    lblGpu.Text = "ВИДЕОКАРТА:      " + gpuInfo;
                    lblGpuRam.Text = "ВИДЕОПАМЯТЬ:     " + gpuRamInfo;
                    break;
                }
            }
            catch { }
        }

        /// <summary>
        /// AdapterRAM is 32-bit and stops near 4 GB, so the full size is read from the card's driver
        /// key when it has one.
        /// </summary>
        static ulong AdapterMemory(ManagementObject gpu)
        {
            // PNPDeviceID locates the device's Enum key, its Driver value names the class subkey,
            // and the memory value there is used only when it reads back as a 64-bit integer; any
            // other type or a missing key falls through to AdapterRAM.
            using (var device = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\" + gpu["PNPDeviceID"]))
            using (var driver = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\" + device?.GetValue("Driver")))
                if (driver?.GetValue("HardwareInformation.qwMemorySize") is long size) return (ulong)size;
            // A null AdapterRAM becomes 0.
            return Convert.ToUInt64(gpu["AdapterRAM"] ?? 0);
        }

/// <summary>
/// TXT is written first; an exception in either writer shows its error instead of the success
/// message.
/// </summary>
private void BtnReport_Click(object sender, EventArgs e)
{
    try
    {
        // Both files use fixed names relative to the current working directory, so each click
        // overwrites the previous reports.
        CreateTxtReport();
        CreateHtmlReport();
        MessageBox.Show("HTML и TXT отчёты успешно созданы!");
    }
    catch (Exception ex)
    {
        MessageBox.Show("Не удалось создать отчёт: " + ex.Message);
    }
}

void CreateTxtReport()
{
    // Lines follow the form's order without captions; an empty field produces an empty line.
    System.Text.StringBuilder sb = new System.Text.StringBuilder();

    sb.AppendLine("ПАСПОРТ ПК");
    sb.AppendLine();
    sb.AppendLine(osInfo);
    sb.AppendLine(cpuInfo);
    sb.AppendLine(cpuThreadInfo);
    sb.AppendLine(processInfo);
    sb.AppendLine(ramInfo);
    sb.AppendLine(diskInfo);
    sb.AppendLine(gpuInfo);
    sb.AppendLine(gpuRamInfo);

    // Encoding.UTF8 writes a byte order mark at the start of the file.
    File.WriteAllText("PassportPC.txt", sb.ToString(), System.Text.Encoding.UTF8);
}

/// <summary>
/// Combines the stored label fields with fresh readings of its own. When a query fails, those
/// readings keep defaults: 4 cores, 8 GiB RAM with 4 free, 50 GiB disk with 50 free, and 2 GiB
/// video. The speed score is computed from these readings.
/// </summary>
void CreateHtmlReport()
{
    // Универсальная функция отсечения значений
    double Clamp(double val, double min, double max) {
        return Math.Max(min, Math.Min(max, val));
    }

    // ==========================================
    // 1. ПОЛУЧАЕМ ДАННЫЕ СИСТЕМЫ
    // ==========================================
    int cores = 4;
    int totalLogicalThreads = 4;
    try {
        ManagementObjectSearcher cpuSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
        foreach (ManagementObject cpu in cpuSearcher.Get()) {
            cores = Convert.ToInt32(cpu["NumberOfCores"] ?? 4);
            totalLogicalThreads = Convert.ToInt32(cpu["NumberOfLogicalProcessors"] ?? cores);
            break; 
        }
    } catch { }
    // cores is later a divisor in hyperFactor, so it is kept at least 1; threads are raised to at
    // least cores, so their ratio is never below 1.
    if (cores < 1) cores = 1;
    if (totalLogicalThreads < cores) totalLogicalThreads = cores;

    int processCount = Process.GetProcesses().Length;
    // Keeps the count at least 1.
    if (processCount < 1) processCount = 1;

    double totalRamGb = 8.0; 
    double freeRamGb = 4.0;
    bool ramFetched = false;
    try {
        // Both properties are in kilobytes, so dividing by 1048576 gives GiB, e.g. 16,777,216 KB
        // becomes 16.0. A zero total is skipped and ramFetched stays false.
        ManagementObjectSearcher osSearcher = new ManagementObjectSearcher("SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem");
        foreach (ManagementObject os in osSearcher.Get()) {
            ulong totalKb = Convert.ToUInt64(os["TotalVisibleMemorySize"]);
            ulong freeKb = Convert.ToUInt64(os["FreePhysicalMemory"]);
            if (totalKb > 0) {
                totalRamGb = totalKb / 1048576.0;
                freeRamGb = freeKb / 1048576.0;
                ramFetched = true;
                break;
            }
        }
    } catch { }

    // This fallback gives only the total, so free memory is assumed to be half of it.
    if (!ramFetched) {
        try {
            ManagementObjectSearcher compSearcher = new ManagementObjectSearcher("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem");
            foreach (ManagementObject comp in compSearcher.Get()) {
                ulong totalBytes = Convert.ToUInt64(comp["TotalPhysicalMemory"]);
                if (totalBytes > 0) {
                    totalRamGb = totalBytes / 1073741824.0;
                    freeRamGb = totalRamGb / 2.0; 
                    ramFetched = true;
                    break;
                }
            }
        } catch { }
    }

    double totalDiskGb = 50.0; 
    double freeDiskGb = 50.0;
    try {
        // If this throws, the 50 GiB total and 50 GiB free defaults remain.
        DriveInfo drive = new DriveInfo(Path.GetPathRoot(Environment.SystemDirectory));
        totalDiskGb = drive.TotalSize / 1073741824.0;
        freeDiskGb = drive.AvailableFreeSpace / 1073741824.0;
    } catch { }

    double totalVideoMemoryGb = 2.0;
    try {
        ManagementObjectSearcher gpuSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
        foreach (ManagementObject gpu in gpuSearcher.Get()) {
            // Takes the first adapter with non-zero memory, while LoadGpu shows the first adapter
            // whatever its memory.
            ulong bytes = AdapterMemory(gpu);
            if (bytes > 0) {
                totalVideoMemoryGb = bytes / 1073741824.0;
                break;
            }
        }
    } catch { }

    // ==========================================
    // 2. РАСЧЕТ КОЭФФИЦИЕНТОВ СКОРОСТИ
    // ==========================================
    
    double cpuBase = Math.Sqrt(cores / 4.0);
    // Ranges from 1.0 with one thread per core to about 1.062 with two (0.85 + 0.15 × √2).
    // Example: 8 cores, 16 threads gives cpuBase √2 ≈ 1.414 and cpuF ≈ 1.502.
    double hyperFactor = 0.85 + 0.15 * Math.Sqrt((double)totalLogicalThreads / cores);
    double cpuF = Clamp(cpuBase * hyperFactor, 0.25, 2.5);

    freeRamGb = Clamp(freeRamGb, 0.0, totalRamGb);
    // Free RAM is first clamped to 0..total. Then 8 GiB free gives 1.0, 2 GiB gives 0.5 + 0.5 ×
    // 0.5 = 0.75, and the 2.0 cap is reached at 72 GiB free.
    double ramF = totalRamGb > 0 ? Clamp(0.5 + 0.5 * Math.Sqrt(freeRamGb / 8.0), 0.5, 2.0) : 1.0;

    // 4 GiB of video memory gives 1.0 and 8 GiB gives about 1.414; 1 GiB or less hits the 0.5
    // floor and 25 GiB hits the 2.5 cap.
    double gpuF = Clamp(Math.Sqrt(totalVideoMemoryGb / 4.0), 0.5, 2.5);

    // 100 GiB free gives 1.0, 0 gives 0.8 and 400 or more gives 1.2.
    double freeDiskF = Clamp(0.8 + 0.2 * Math.Sqrt(freeDiskGb / 100.0), 0.8, 1.2);

    // Stays 1.0 up to 80 processes; 280 processes give 1 / (1 + 0.0015 × 200) ≈ 0.769.
    double procF = 1.0 / (1.0 + 0.0015 * Math.Max(0, processCount - 80));


    // The weights add up to 1.0, so all factors at 1.0 score 100. Example: cpuF 1.502 with the
    // other factors at 1.0 gives 115.06, rounded to 115. With the factor clamps above, the sum
    // lies roughly between 43 and 217.
    int totalSpeed = (int)Math.Round(Clamp(100 * (0.30 * cpuF + 0.30 * gpuF + 0.25 * ramF + 0.10 * freeDiskF + 0.05 * procF), 30, 300), MidpointRounding.AwayFromZero);

    // ==========================================
    // 3. ГЕНЕРАЦИЯ HTML (СО ШТЕМПЕЛЕМ И АНИМАЦИЕЙ)
    // ==========================================
    string html = $@"
<html>
<head>
<meta charset='utf-8'>
<link rel=""icon"" href=""https://blog.example/favicon.ico"" sizes=""any"">
<link rel=""icon"" href=""https://blog.example/favicon.svg"" type=""image/svg+xml"">
<link rel=""icon"" href=""https://blog.example/favicon.png"" type=""image/png"">
<title>Паспорт ПК</title>
<style>
body {{ font-family: Segoe UI, sans-serif; background: #f3f6fb; padding: 30px; color: #111; margin: 0; }}
.card {{ background: white; max-width: 640px; margin: auto; padding: 35px; border-radius: 12px; box-shadow: 0 0 15px rgba(0,0,0,.15); position: relative; overflow: hidden; min-height: 520px; }}
.stamp-img {{ position: absolute; top: 30px; right: 30px; width: 150px; transform: rotate(-8deg); z-index: 2; }}
.os {{ font-size: 32px; font-weight: bold; color: #004ea8; margin-top: 15px; margin-bottom: 20px; }}
p {{ font-size: 15px; line-height: 1.5; }}
hr {{ border: none; border-top: 1px solid #ddd; margin: 25px 0; }}
.footer {{ font-size: 14px; color: #555; }}

/* Стили для ползущей улитки и облачка */
.snail-container {{
    position: absolute;
    bottom: 15px;
    right: 0px;
    display: flex;
    flex-direction: column;
    align-items: center;
    animation: crawl 85s linear infinite;
    z-index: 10;
}}

.snail-img {{
    width: 90px;
    transform: scaleX(-1);
}}

.cloud-bubble {{
    background: #ffffff;
    border: 2px solid #70a1ff;
    padding: 6px 12px;
    border-radius: 16px;
    font-size: 13px;
    font-weight: bold;
    color: #2f3542;
    box-shadow: 0 4px 10px rgba(0,0,0,0.1);
    margin-bottom: -5px;
    white-space: nowrap;
    text-align: center;
}}

@keyframes crawl {{
    0% {{ right: -100px; }}
    100% {{ right: 900px; }}
}}
</style>
</head>
<body>
<div class='card'>
<img src='https://blog.example/pc-score/peka.png' class='stamp-img' alt='Печать'>
<h1>Паспорт ПК</h1>
<div class='os'>{osInfo}</div>
<hr>
<p><b>Процессор:</b> {cpuInfo}</p>
<p><b>Ядра / Потоки:</b> {cpuThreadInfo}</p>
<p><b>Процессы:</b> {processInfo}</p>
<p><b>ОЗУ (RAM):</b> {ramInfo}</p>
<p><b>Системный диск ({driveLetter}:):</b> {diskInfo}</p>
<p><b>Видеокарта:</b> {gpuInfo}</p>
<p><b>Видеопамять:</b> {gpuRamInfo}</p>
<hr>
<p class='footer'>
Программа Паспорт вашего ПК для читателей Журнала Пример<br>
Версия 1.0.0<br>
<a href='https://blog.example/'>Сайт</a> | <a href='https://blog.example/q7ky'>Дзен Блог</a> | <a href='https://blog.example/id8q'>Телеграмм</a>
</p>

<!-- Ползущая улитка с фиксированной скоростью -->
<div class='snail-container'>
    <div class='cloud-bubble'>Скорость: {totalSpeed} Км/ч</div>
    <img src='https://blog.example/pc-score/ulitka.png' class='snail-img' alt='Улитка'>
</div>

</div>
</body>
</html>";

    // The page is an interpolated verbatim string, so CSS braces are doubled and quotes inside it
    // are doubled or single. Stored fields and totalSpeed fill the placeholders, and the file is
    // written with a fixed name to the working directory.
    File.WriteAllText("PassportPC.html", html, System.Text.Encoding.UTF8);
}

/// <summary>
/// The checkbox state drives darkTheme, and ApplyTheme repaints everything from it.
/// </summary>
void ChkDark_CheckedChanged(object sender, EventArgs e)
        {
            darkTheme = chkDark.Checked;
            ApplyTheme();
        }

        void ApplyTheme()
        {
            // Both branches set the same properties; a control themed in only one branch would
            // keep the previous theme's colour after a toggle.
            if (darkTheme)
            {
                BackColor = Color.FromArgb(32, 32, 32);
                ForeColor = Color.White;
                header.BackColor = Color.FromArgb(40, 44, 52);
                title.ForeColor = Color.White;
                chkDark.ForeColor = Color.White;
                body.BackColor = Color.FromArgb(32, 32, 32);
                lblMainHeader.ForeColor = Color.White;

                Color panelBg = Color.FromArgb(45, 48, 56);
                Color borderDark = Color.FromArgb(65, 70, 80);

                SetPanelTheme(panelOs, panelBg, borderDark, Color.White);
                SetPanelTheme(panelCpu, panelBg, borderDark, Color.White);
                SetPanelTheme(panelRamDisk, panelBg, borderDark, Color.White);
                SetPanelTheme(panelGpu, panelBg, borderDark, Color.White);

                btnReport.BackColor = Color.FromArgb(0, 102, 204);
                btnReport.ForeColor = Color.White;

                footer.LinkColor = Color.FromArgb(100, 180, 255);
                footer.VisitedLinkColor = Color.FromArgb(180, 140, 255);
                footer.DisabledLinkColor = Color.Gray;
            }
            else
            {
                BackColor = Color.FromArgb(240, 242, 245);
                ForeColor = Color.Black;
                // The header stays dark in the light theme, which is why title and checkbox text
                // remain white in both.
                header.BackColor = Color.FromArgb(30, 35, 45);
                title.ForeColor = Color.White;
                chkDark.ForeColor = Color.White;
                body.BackColor = Color.FromArgb(240, 242, 245);
                lblMainHeader.ForeColor = Color.FromArgb(30, 30, 30);

                Color panelBg = Color.White;
                Color borderLight = Color.FromArgb(210, 215, 220);

                SetPanelTheme(panelOs, panelBg, borderLight, Color.Black);
                SetPanelTheme(panelCpu, panelBg, borderLight, Color.Black);
                SetPanelTheme(panelRamDisk, panelBg, borderLight, Color.Black);
                SetPanelTheme(panelGpu, panelBg, borderLight, Color.Black);

                btnReport.BackColor = Color.FromArgb(25, 85, 160);
                btnReport.ForeColor = Color.White;

                footer.LinkColor = Color.FromArgb(0, 102, 204);
                footer.VisitedLinkColor = Color.FromArgb(128, 0, 128);
                footer.DisabledLinkColor = Color.Gray;
            }
        }

        void SetPanelTheme(Panel panel, Color bgColor, Color borderColor, Color textColor)
        {
            panel.BackColor = bgColor;            
            foreach (Control ctrl in panel.Controls)
            {
                // Only direct Label children are recoloured; lblWindows is skipped so it keeps its
                // fixed blue.
                if (ctrl is Label label && label != lblWindows)
                {
                    label.ForeColor = textColor;
                }
            }
        }

        private void Footer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // LinkData holds the URL string set in BuildUI; UseShellExecute opens it with the
                // system's default handler.
                string url = e.Link.LinkData as string;
                if (!string.IsNullOrEmpty(url))
                {
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = url,
                        UseShellExecute = true
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Не удалось открыть ссылку: " + ex.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is checked for null because Dispose runs whether or not a container was
            // ever created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            this.Text = "Form1";
        }
    }
}
