/*
 * Shows a WPF dialog modally over a native window: the window handle becomes the dialog's owner,
 * so the dialog stays above it and is centred on it.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Valdetra.GettingStarted.Helpers
{
    internal static class WindowInteropHelperEx
    {
        public static bool? DisplayDialog(int hWnd, Window dialog)
        {
            new WindowInteropHelper(dialog).Owner = new IntPtr(hWnd);
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return dialog.ShowDialog();
        }
    }
}
