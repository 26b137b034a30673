namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converts a source value to a target value, and back.
    /// </summary>
    public class CellValueConverter : IValueConverter
    {
        /// <summary>
        /// Starts empty, and the setter is private, so callers fill this same instance rather than
        /// replace it. Keys are the grid's column entities.
        /// </summary>
        private Dictionary<object, IElementWrapperBase> entityWrapperMapping = new Dictionary<object, IElementWrapperBase>();

        /// <summary>
        /// Gets or sets a dictionary that maps entities (which are columns in the grid) to wrappers.
        /// </summary>
        public Dictionary<object, IElementWrapperBase> EntityWrapperMapping
        {
            get
            {
                return this.entityWrapperMapping;
            }

            private set
            {
                this.entityWrapperMapping = value;
            }
        }

        /// <summary>
        /// Converts a source value to a target value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Identity conversion: the cell shows the wrapper's value as is, with no type change
            // or culture formatting.
            return value;
        }

        /// <summary>
        /// Converts a target value back to a source value.
        /// </summary>
        /// <param name="value">The value the binding target produces.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Mirrors Convert, so a round trip through the binding leaves the value unchanged.
            return value;
        }
    }
}
