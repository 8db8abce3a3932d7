using System;
using System.Windows;

namespace PinPics
{
    public class App : Application
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The license notice is shown only until accepted once. Closing it without pressing
            // the button ends the program before the main window is created. The Application is
            // created after the notice, so that closing the notice does not shut it down.
            if (!PinPics.Properties.Settings.Default.ViewedLicenses)
                if (new LicenseWarningWindow().ShowDialog() == true)
                {
                    PinPics.Properties.Settings.Default.ViewedLicenses = true;
                    PinPics.Properties.Settings.Default.Save();
                }
                else
                    return;

            var app = new Application();
            var mainWindow = new MainWindow();
            app.Run(mainWindow);
        }
    }
}
