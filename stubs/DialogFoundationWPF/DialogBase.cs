// Stand-in for the host dialog framework's dialog base: the dialog window and its helpers (messages, title text, window style, message boxes).
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using torneTec.SystemDesk.Core;

namespace torneTec.SystemDesk.DialogFoundationWPF.DialogBase
{
    /// <summary>
    /// The dialog window. Binds its title and size to the view model's DialogTitle and dialog size properties.
    /// </summary>
    public class BaseView : Window
    {
        /// <summary>Creates the window.</summary>
        public BaseView()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            SetBinding(TitleProperty, "DialogTitle");
            SetBinding(MinWidthProperty, "DialogMinWidth");
            SetBinding(MinHeightProperty, "DialogMinHeight");
            SetBinding(WidthProperty, new Binding("DialogWidth") { Mode = BindingMode.TwoWay });
            SetBinding(HeightProperty, new Binding("DialogHeight") { Mode = BindingMode.TwoWay });
        }
    }
}

namespace torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper
{
    /// <summary>
    /// A validation message: a severity and a text.
    /// </summary>
    public class ValidationMessage
    {
        /// <summary>Creates a message.</summary>
        public ValidationMessage(Severity messageType, string message)
        {
            MessageType = messageType;
            Message = message;
        }

        /// <summary>Gets the severity.</summary>
        public Severity MessageType { get; }

        /// <summary>Gets the text.</summary>
        public string Message { get; }

        /// <summary>Returns the text.</summary>
        public override string ToString()
        {
            return Message;
        }
    }

    /// <summary>
    /// Formats texts for the user interface.
    /// </summary>
    public static class GuiTextFormat
    {
        /// <summary>Splits a camel-case name into words with capitals, e.g. "ARPackage" to "AR Package".</summary>
        public static string TitleCaps(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            string words = Regex.Replace(text, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
            return Regex.Replace(words, @"\b[a-z]", m => m.Value.ToUpperInvariant());
        }
    }

    /// <summary>
    /// Changes the style of a window.
    /// </summary>
    public static class WindowHelper
    {
        private const int GwlStyle = -16;
        private const int MaximizeBox = 0x10000;
        private const int MinimizeBox = 0x20000;

        /// <summary>Removes the maximize button of a shown window.</summary>
        public static void DisableMaximize(Window window)
        {
            RemoveStyle(window, MaximizeBox);
        }

        /// <summary>Removes the minimize button of a shown window.</summary>
        public static void DisableMinimize(Window window)
        {
            RemoveStyle(window, MinimizeBox);
        }

        private static void RemoveStyle(Window window, int style)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            SetWindowLong(handle, GwlStyle, GetWindowLong(handle, GwlStyle) & ~style);
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr handle, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr handle, int index, int value);
    }

    /// <summary>
    /// Asks the user, through WPF's MessageBox, whether a dialog with invalid properties may close.
    /// </summary>
    public class MessageBoxService
    {
        /// <summary>Tells that the dialog cannot close, e.g. "there is 1 invalid property".</summary>
        public void ShowDialogCloseInvalidPropertiesDialog(string description)
        {
            MessageBox.Show("The dialog cannot be closed: there " + description + ".", "Invalid properties", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>Asks whether to close despite warnings; true if the user answers yes.</summary>
        public bool ShowDialogCloseWarningPropertiesDialog(string description)
        {
            return MessageBox.Show("There " + description + " with warnings. Close the dialog anyway?", "Warnings", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
        }
    }
}
