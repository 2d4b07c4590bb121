/*
 * Runs an embedded PowerShell script that gathers machine facts as JSON: computer name, Windows
 * version, RAM and C: drive use, and firewall profiles. It then fills a WPF window with one tab
 * per group. Main creates the Application, installs a handler that reports any unhandled UI
 * exception, and runs the window. When the window loads, Kham runs the script, deserializes the
 * groups into CheckItem lists and derives each row's colours and bar from its Thanh percentage.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Security.Principal;
using System.Management.Automation;       // PowerShell
using System.Management.Automation.Runspaces;

namespace KhamMay
{
    /// <summary>Một hàng thông tin trong trình xem máy (Hệ thống/Windows/Phần cứng/Bảo mật).</summary>
    public class CheckItem
    {
        public string Ten { get; set; }
        public string GiaTri { get; set; }
        public string MoTa { get; set; }
        public string ChiTiet { get; set; }
        public Brush MauCham { get; set; }
        public Brush TextBrush { get; set; }
        /// <summary>
        /// Used percent from the script's Dung function; rows built by Hang alone keep the default
        /// 0.
        /// </summary>
        public double Thanh { get; set; }
        public Visibility CoThanh { get; set; }
    }

    /// <summary>Mô hình: kết quả một lần khám máy.</summary>
    internal class KetQuaKham
    {
        public string Json;   // Nguyên gốc Json
        public string FJson;
        public string FHtml;
        public bool Csv;
        public bool Admin;
    }

    /// <summary>Cửa sổ: khám máy qua PowerShell, mỗi nhóm một thẻ.</summary>
    public class CuaSo
    {
        public Window W = new Window { Title = "Khám máy" };
        /// <summary>
        /// Hang's hashtable keys match CheckItem property names so the serializer can map them.
        /// Dung rounds the used share, e.g. 16 GB total with 4 GB free gives 100-100*4/16 = 75.
        /// [ordered] keeps the group order in the JSON, and doubled quotes are verbatim-string
        /// escapes.
        /// </summary>
        const string KichBan = @"function Hang($t,$g,$m,$c,$p=0){@{Ten=$t;GiaTri=$g;MoTa=$m;ChiTiet=$c;Thanh=$p}}
function Dung($t,$c,$tr){$p=[math]::Round(100-100*$tr/$c);Hang $t ('{0:N1} GB'-f $c) ""Đã dùng $p%"" ('{0:N1} GB trống'-f $tr) $p}
$o=Get-WmiObject Win32_OperatingSystem
$d=Get-WmiObject Win32_LogicalDisk -Filter ""DeviceID='C:'""
$f=@(Get-WmiObject MSFT_NetFirewallProfile -Namespace root/StandardCimv2)
$b=@($f|?{$_.Enabled -eq 1})
[ordered]@{'Hệ thống'=@(Hang 'Tên máy' $env:COMPUTERNAME 'Tên máy tính' ""Người dùng $env:USERNAME"")
'Windows'=@(Hang 'Windows' $o.Caption ""Phiên bản $($o.Version)"" $o.OSArchitecture)
'Phần cứng'=@(Dung RAM ($o.TotalVisibleMemorySize/1MB) ($o.FreePhysicalMemory/1MB)
Dung 'Ổ C:' ($d.Size/1GB) ($d.FreeSpace/1GB))
'Bảo mật'=@(Hang 'Tường lửa' ""$($b.Count)/$($f.Count)"" 'Số hồ sơ đang bật' ($b.Name -join ', '))}|ConvertTo-Json -Depth 3";

        public CuaSo(string[] args) { W.Loaded += (s, e) => Kham(); }

        void Kham()
        {
            var kq = new KetQuaKham { Admin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator) };
            // This runs on the UI thread, so the window stays blocked until the script finishes.
            // If the script returns no output, the [0] index throws and the dispatcher handler
            // takes over.
            using (var ps = PowerShell.Create()) kq.Json = ps.AddScript(KichBan).Invoke()[0].ToString();
            if (kq.Admin) W.Title += " (Quản trị)";
            var the = new TabControl();
            foreach (var nhom in new JavaScriptSerializer().Deserialize<Dictionary<string, List<CheckItem>>>(kq.Json))
            {
                var ds = new StackPanel();
                foreach (var c in nhom.Value)
                {
                    // A row with Thanh 0, such as the computer name row, shows no progress bar.
                    c.CoThanh = c.Thanh > 0 ? Visibility.Visible : Visibility.Collapsed;
                    // At 90 or above the dot and text turn red, e.g. 92 is red and 75 is green on
                    // black.
                    c.MauCham = c.Thanh >= 90 ? Brushes.Red : Brushes.Green;
                    c.TextBrush = c.Thanh >= 90 ? Brushes.Red : Brushes.Black;
                    ds.Children.Add(new StackPanel { Orientation = Orientation.Horizontal, ToolTip = c.ChiTiet, Children = {
                        new Ellipse { Width = 10, Height = 10, Fill = c.MauCham },
                        new TextBlock { Text = $" {c.Ten}: {c.GiaTri} - {c.MoTa} ", Foreground = c.TextBrush },
                        new ProgressBar { Width = 100, Value = c.Thanh, Visibility = c.CoThanh } } });
                }
                the.Items.Add(new TabItem { Header = nhom.Key, Content = ds });
            }
            W.Content = the;
        }
    }

    public static class Chay
    {
        /// <summary>Hàm Chính (Khởi chạy cửa sổ đồ họa)</summary>
        /// <param name="args">Đối số Khởi chạy</param>
        [STAThread]
        public static int Main(string[] args)
        {
            var app = new Application();
            app.DispatcherUnhandledException += (s, e) =>
            {
                MessageBox.Show("Bộ khám gặp lỗi:\n\n" + e.Exception.Message, "Khám máy", MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                // Exiting right after the dialog closes ends the process with code 1.
                Environment.Exit(1);
            };
            // Run blocks until the window closes and returns the application's exit code.
            return app.Run(new CuaSo(args).W);
        }
    }
}
