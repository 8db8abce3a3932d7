/*
 * Extension that lets a WPF visual act as the owner of Windows Forms dialogs, by wrapping the
 * native window handle of the visual's presentation source in an IWin32Window.
 */
namespace PinPics
{
    public static class Extensions
    {
        /// <summary>
        /// UpdateFiles calls this on the main window so the folder dialog opens as its owned, modal
        /// child.
        /// </summary>
        public static System.Windows.Forms.IWin32Window GetIWin32Window(this System.Windows.Media.Visual visual)
        {
            var source = System.Windows.PresentationSource.FromVisual(visual) as System.Windows.Interop.HwndSource;
            return new OldWindow(source.Handle);
        }

        /// <summary>
        /// Holds the handle captured at creation and returns it unchanged to Windows Forms.
        /// </summary>
        private class OldWindow : System.Windows.Forms.IWin32Window
        {
            private readonly System.IntPtr _handle;

            public OldWindow(System.IntPtr handle)
            {
                _handle = handle;
            }

            #region IWin32Window Members

            System.IntPtr System.Windows.Forms.IWin32Window.Handle
            {
                get { return _handle; }
            }

            #endregion
        }
    }
}
