/*
 * UiCreator shows a modal warning popup from any thread by marshalling onto the main view's
 * dispatcher, filling it with the main view's localized strings and wiring the caller's button
 * handlers. StockIcons turns a Windows stock icon into a frozen WPF BitmapSource through Shell32,
 * destroying the native icon handle once its pixels are copied. When the OS is older than major
 * version 6 or the shell call fails, StockIcons returns a 1×1 bitmap instead, so callers always
 * receive an image.
 */
namespace BootstrapperApp
{
    using System;
    using System.Runtime.InteropServices;

    public class UiCreator : IUiCreator
    {
        private readonly InstallerStateTable _installerStateTable;
        private readonly IMainView _mainView;
        private InstallerStateTable.InstallerActionType _action;
        /// <summary>
        /// Dispatcher of the thread that owns the main view; the popup is built and shown there
        /// because WPF objects may only be created and touched on their owning thread.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher _dispatcher;

        public UiCreator(InstallerStateTable installerStateTable, IMainView mainView, InstallerStateTable.InstallerActionType action, System.Windows.Threading.Dispatcher dispatcher)
        {
            this._installerStateTable = installerStateTable;
            this._mainView = mainView;
            this._action = action;
            this._dispatcher = dispatcher;
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous and the popup is shown with ShowDialog, so the calling
        /// thread blocks until the popup closes.
        /// </summary>
        public void ShowWarning(string messageKey = null, string productName = "", System.Windows.RoutedEventHandler onTryAgainClick = null, System.Windows.RoutedEventHandler onOkClick = null)
        {
            this._dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                Log.Standard($"{productName} is currently running. Prompting user to close before continuing. messageKey: {messageKey}");

                MessageBox popup = new MessageBox()
                {
                    WindowStyle = System.Windows.WindowStyle.None,
                };
                string popupString;
                // An empty productName selects the one-argument lookup; otherwise the product name
                // goes to the two-argument GetLocalString overload along with the key.
                if (productName != "")
                {
                    popupString = this._mainView.GetLocalString(messageKey, productName);
                }
                else
                {
                    popupString = this._mainView.GetLocalString(messageKey);
                }
                popup.PopupMessage.Text = popupString;
                // Offsets are relative to the main view's top-left corner, in WPF
                // device-independent units: a main view at (200, 150) puts the popup at (315,
                // 250).
                popup.Left = this._mainView.Left + 115;
                popup.Top = this._mainView.Top + 100;
                popup.OkayButtonText.Text = this._mainView.GetLocalString("Okay");
                // The cast requires the IMainView implementation to be a Window, otherwise it
                // throws InvalidCastException; as Owner, the main view keeps the popup above it.
                popup.Owner = (System.Windows.Window)this._mainView;
                popup.TryAgainButtonText.Text = this._mainView.GetLocalString("TryAgain");
                popup.TryAgainButton.Visibility = System.Windows.Visibility.Visible;
                // The window's own click methods have empty bodies, so what a click does comes
                // from the handlers passed in here.
                popup.TryAgainButton.Click += onTryAgainClick;
                popup.OkButton.Visibility = System.Windows.Visibility.Visible;
                popup.OkButton.Click += onOkClick;

                popup.ShowDialog();
            }));
        }
    }


    static class StockIcons
    {
        /// <summary>
        /// Flags combine bitwise; GetBitmapSource always adds Handle so that the shell fills in an
        /// icon handle.
        /// </summary>
        [Flags]
        enum StockIconOptions : uint
        {
            Small = 1,
            ShellSize = 4,
            Handle = 0x100,
            SystemIndex = 0x4000,
            LinkOverlay = 0x8000,
            Selected = 0x10000,
        }

        /// <summary>
        /// Values follow the shell's stock icon numbering: unassigned members count up from the
        /// previous one, so Server = 15 makes Printer 16. Inserting a member shifts every later
        /// value.
        /// </summary>
        enum StockIconIdentifier : uint
        {
            DocumentNotAssociated,
            DocumentAssociated,
            Application,
            Folder,
            FolderOpen,
            Drive525,
            Drive35,
            DriveRemove,
            DriveFixed,
            DriveNetwork,
            DriveNetworkDisabled,
            DriveCD,
            DriveRAM,
            World,
            Server = 15,
            Printer,
            MyNetwork,
            Find = 22,
            Help,
            Share = 28,
            Link,
            SlowFile,
            Recycler,
            RecyclerFull,
            MediaCDAudio = 40,
            Lock = 47,
            AutoList = 49,
            PrinterNet,
            ServerShare,
            PrinterFax,
            PrinterFaxNet,
            PrinterFile,
            Stack,
            MediaSVCD,
            StuffedFolder,
            DriveUnknown,
            DriveDVD,
            MediaDVD,
            MediaDVDRAM,
            MediaDVDRW,
            MediaDVDR,
            MediaDVDROM,
            MediaCDAudioPlus,
            MediaCDRW,
            MediaCDR,
            MediaCDBurn,
            MediaBlankCD,
            MediaCDROM,
            AudioFiles,
            ImageFiles,
            VideoFiles,
            MixedFiles,
            FolderBack,
            FolderFront,
            Shield,
            Warning,
            Info,
            Error,
            Key,
            Software,
            Rename,
            Delete,
            MediaAudioDVD,
            MediaMovieDVD,
            MediaEnhancedCD,
            MediaEnhancedDVD,
            MediaHDDVD,
            MediaBluRay,
            MediaVCD,
            MediaDVDPlusR,
            MediaDVDPlusRW,
            DesktopPC,
            MobilePC,
            Users,
            MediaSmartMedia,
            MediaCompactFlash,
            DeviceCellPhone,
            DeviceCamera,
            DeviceVideoCamera,
            DeviceAudioPlayer,
            NetworkConnect,
            Internet,
            ZipFile,
            Settings,
        }

        /// <summary>
        /// Layout must match the native structure field for field: sequential, Unicode, with an
        /// inline 260-character path buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct StockIconInfo
        {
            internal uint StuctureSize;
            internal readonly IntPtr Handle;
            private readonly int ImageIndex;
            private readonly int Identifier;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            private readonly string Path;
        }

        static class InteropHelper
        {
            /// <summary>
            /// Returns an HRESULT, where a negative value means failure.
            /// </summary>
            [DllImport("Shell32.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true)]
            private static extern int SHGetStockIconInfo(
                StockIconIdentifier identifier,
                StockIconOptions flags,
                ref StockIconInfo info);

            [DllImport("User32.dll", SetLastError = true)]
            private static extern bool DestroyIcon(
                IntPtr handle);

            /// <summary>
            /// The finally block destroys the native icon even if conversion throws, so the handle
            /// never outlives this call.
            /// </summary>
            internal static System.Windows.Media.ImageSource MakeImage(
                StockIconIdentifier identifier,
                StockIconOptions flags)
            {
                var iconHandle = GetIcon(identifier, flags);
                try
                {
                    return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                        iconHandle,
                        System.Windows.Int32Rect.Empty,
                        null);
                }
                finally
                {
                    DestroyIcon(iconHandle);
                }
            }

            private static IntPtr GetIcon(
                StockIconIdentifier identifier,
                StockIconOptions flags)
            {
                var info = new StockIconInfo();
                // The size field is set before the call so the shell can check the structure's
                // size.
                info.StuctureSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(StockIconInfo));

                var hresult = SHGetStockIconInfo(identifier, flags, ref info);
                // A failure HRESULT is rethrown as a COMException that carries its code, and
                // GetBitmapSource then falls back.
                if (hresult < 0)
                {
                    throw new System.Runtime.InteropServices.COMException(
                        "SHGetStockIconInfo execution failure", hresult);
                }

                return info.Handle;
            }
        }

        public static System.Windows.Media.Imaging.BitmapSource Shield
        {
            get { return GetBitmapSource(StockIconIdentifier.Shield); }
        }

        /// <summary>
        /// Major version 6 is the lowest on which the stock icon call is attempted; earlier systems
        /// go straight to the fallback bitmap.
        /// </summary>
        private static bool IsAtLeastVista
        {
            get
            {
                System.OperatingSystem osInfo = System.Environment.OSVersion;
                return osInfo.Version.Major >= 6;
            }
        }

        private static System.Windows.Media.Imaging.BitmapSource GetBitmapSource(
            StockIconIdentifier identifier,
            StockIconOptions flags=0)
        {
            if (IsAtLeastVista)
            {
                try
                {
                    var result = ((System.Windows.Media.Imaging.BitmapSource)InteropHelper.MakeImage(
                        identifier, StockIconOptions.Handle | flags));
                    // Freezing makes the bitmap immutable, so it can be shared across threads and
                    // cached by callers.
                    result.Freeze();
                    return result;
                }
                catch (Exception)
                {
                    // Stock icon not resolved Fall through
                }
            }

            // Fallback path: with Bgr32, bytesPerPixel is (32 + 7) / 8 = 4, so a one-pixel buffer
            // of 4 bytes with a stride of 4 builds a 1×1 image at 96 DPI.
            var pixelFormat = System.Windows.Media.PixelFormats.Bgr32;
            var bytesPerPixel = (pixelFormat.BitsPerPixel + 7) / 8;

            var palette = new byte[bytesPerPixel];
            return System.Windows.Media.Imaging.BitmapSource.Create(
                1, 1,
                96, 96,
                pixelFormat, null,
                palette, bytesPerPixel);
        }
    }
}
