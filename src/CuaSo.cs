using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Security.Principal;
using System.Management.Automation;       // Power Shell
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
                Environment.Exit(1);
            };
            return app.Run(new CuaSo(args).W);
        }
    }
}
