using System;
using System.Windows;
using System.Windows.Controls;

namespace UpdateManager
{
    /// <summary>
    /// Interaction logic for UpdateFoundWindow.xaml
    /// </summary>
    public partial class UpdateFoundWindow : Window
    {
        public string Program { get; set; }
        public string OldVer { get; set; }
        public string NewVer { get; set; }
        public string Changes { get; set; }
        public string DownloadUri { get; set; }

        public UpdateFoundWindow()
        {
            // Empty defaults keep the bindings from showing null before the fetcher fills them in.
            Program = "";
            OldVer = "";
            NewVer = "";
            Changes = "";
            DownloadUri = "";
            InitializeComponent();
            // Bound once the window loads, after the fetcher has filled in the properties, which
            // raise no change notification.
            this.Loaded += (sender, e) => this.DataContext = this;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Uri target;
            // Only absolute http and https addresses are opened, because Process.Start would
            // launch any file or scheme the update file names.
            if (!Uri.TryCreate(DownloadUri, UriKind.Absolute, out target)
                || (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
                return;

            System.Diagnostics.Process.Start(DownloadUri);
        }
    }
}
