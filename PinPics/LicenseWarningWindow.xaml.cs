/*
 * Modal notice whose button sets DialogResult to true, which App.Main takes as acceptance of the
 * licenses.
 */
using System.Windows;

namespace PinPics
{
    /// <summary>
    /// Interaction logic for LicenseWarningWindow.xaml
    /// </summary>
    public partial class LicenseWarningWindow : Window
    {
        public LicenseWarningWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
    }
}
