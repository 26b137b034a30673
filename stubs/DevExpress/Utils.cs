// Stand-in for DevExpress's small helpers: DefaultBoolean, LayoutHelper.FindElement and the error-info
// interface (IDXDataErrorInfo, ErrorInfo, ErrorType) that view models implement.
using System;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Utils
{
    /// <summary>
    /// A boolean with a third value that leaves the choice to the control.
    /// </summary>
    public enum DefaultBoolean
    {
        /// <summary>The control decides.</summary>
        Default,

        /// <summary>Yes.</summary>
        True,

        /// <summary>No.</summary>
        False
    }
}

namespace DevExpress.Xpf.Core.Native
{
    /// <summary>
    /// Searches the visual tree.
    /// </summary>
    public static class LayoutHelper
    {
        /// <summary>
        /// Returns the first element, depth first and starting with <paramref name="root"/> itself, that matches
        /// <paramref name="predicate"/>; null when none does or when root is null.
        /// </summary>
        public static FrameworkElement FindElement(FrameworkElement root, Predicate<FrameworkElement> predicate)
        {
            return root == null ? null : Find(root, predicate);
        }

        private static FrameworkElement Find(DependencyObject node, Predicate<FrameworkElement> predicate)
        {
            var element = node as FrameworkElement;
            if (element != null && predicate(element))
            {
                return element;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(node); i++)
            {
                var found = Find(VisualTreeHelper.GetChild(node, i), predicate);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>
    /// Implemented by data objects that report errors per property and for the whole object.
    /// </summary>
    public interface IDXDataErrorInfo
    {
        /// <summary>Fills <paramref name="info"/> with the error of the named property.</summary>
        void GetPropertyError(string propertyName, ErrorInfo info);

        /// <summary>Fills <paramref name="info"/> with the error of the whole object.</summary>
        void GetError(ErrorInfo info);
    }

    /// <summary>
    /// An error text and its kind.
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>Gets or sets the error text.</summary>
        public string ErrorText { get; set; }

        /// <summary>Gets or sets the kind of error.</summary>
        public ErrorType ErrorType { get; set; }
    }

    /// <summary>
    /// The kind of an error.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>No error.</summary>
        None,

        /// <summary>An error that makes the value invalid.</summary>
        Critical
    }
}
