// Stand-in for the host dialog framework's WPF helpers: relay commands and value converters.
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace torneTec.SystemDesk.DialogFoundationWPF.WPFHelper
{
    /// <summary>
    /// A command that runs the delegates it was given.
    /// </summary>
    /// <typeparam name="T">The type of the command parameter.</typeparam>
    public class RelayCommand<T> : ICommand, IDisposable
    {
        private Action<T> execute;
        private Predicate<T> canExecute;

        /// <summary>Creates a command that can always execute.</summary>
        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        /// <summary>Creates a command with an execute and a can-execute delegate.</summary>
        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>Raised when WPF re-queries the commands.</summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>Runs the can-execute delegate; true without one.</summary>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute((T)parameter);
        }

        /// <summary>Runs the execute delegate.</summary>
        public void Execute(object parameter)
        {
            execute?.Invoke((T)parameter);
        }

        /// <summary>Drops the delegates.</summary>
        public void Dispose()
        {
            execute = null;
            canExecute = null;
        }
    }

    /// <summary>
    /// A command with an object parameter that runs the delegates it was given.
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        /// <summary>Creates a command that can always execute.</summary>
        public RelayCommand(Action<object> execute)
            : base(execute)
        {
        }

        /// <summary>Creates a command with an execute and a can-execute delegate.</summary>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute)
        {
        }
    }

    /// <summary>
    /// Converts a double to a pixel GridLength and back.
    /// </summary>
    public class DoubleGridLengthConverter : IValueConverter
    {
        /// <summary>Converts a double to a GridLength.</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new GridLength(System.Convert.ToDouble(value, culture));
        }

        /// <summary>Converts a GridLength to its value.</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((GridLength)value).Value;
        }
    }

    /// <summary>
    /// Converts a System.Drawing image to a WPF image source.
    /// </summary>
    public class ImageConverter : IValueConverter
    {
        /// <summary>Converts a System.Drawing image; null for anything else.</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var image = value as System.Drawing.Image;
            if (image == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>Not supported.</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
