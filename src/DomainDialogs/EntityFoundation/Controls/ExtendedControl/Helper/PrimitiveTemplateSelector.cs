using System;
using System.Windows;
using System.Windows.Controls;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper
{
    /// <summary>
    /// TemplateSelector to select the corresponding datatemaplate to display primitive types
    /// </summary>
    public class PrimitiveTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the string template.
        /// </summary>
        /// <value>The string template.</value>
        public DataTemplate StringTemplate { get; set; }

        /// <summary>
        /// Gets or sets the multi string template.
        /// </summary>
        /// <value>The multi string template.</value>
        public DataTemplate MultiStringTemplate { get; set; }

        /// <summary>
        /// Gets or sets the date time template.
        /// </summary>
        /// <value>The date time template.</value>
        public DataTemplate DateTimeTemplate { get; set; }

        /// <summary>
        /// Gets or sets the u int32 template.
        /// </summary>
        /// <value>The u int32 template.</value>
        public DataTemplate UInt32Template { get; set; }

        /// <summary>
        /// Gets or sets the int32 template.
        /// </summary>
        /// <value>The int32 template.</value>
        public DataTemplate Int32Template { get; set; }

        /// <summary>
        /// Gets or sets the int64 template.
        /// </summary>
        /// <value>The int64 template.</value>
        public DataTemplate Int64Template { get; set; }

        /// <summary>
        /// Gets or sets the double template.
        /// </summary>
        /// <value>The double template.</value>
        public DataTemplate DoubleTemplate { get; set; }

        /// <summary>
        /// Gets or sets the float template.
        /// </summary>
        /// <value>The float template.</value>
        public DataTemplate FloatTemplate { get; set; }

        /// <summary>
        /// Gets or sets the enum template.
        /// </summary>
        /// <value>The enum template.</value>
        public DataTemplate EnumTemplate { get; set; }

        /// <summary>
        /// Gets or sets the bool template.
        /// </summary>
        /// <value>The bool template.</value>
        public DataTemplate BoolTemplate { get; set; }

        /// <summary>
        /// Gets or sets the unknown template.
        /// </summary>
        /// <value>The unknown template.</value>
        public DataTemplate UnknownTemplate { get; set; }

        /// <summary>
        /// When overridden in a derived class, returns a <see
        /// cref="T:System.Windows.DataTemplate" /> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate" /> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            // Items that do not provide a primitive value always fall through to UnknownTemplate.
            if (item is IPrimitiveValueProvider)
            {
                IPrimitiveValueProvider helper = item as IPrimitiveValueProvider;

                // A string that holds "\n" or "\r" gets the multi-line template, for example
                // "a\nb"; a null or empty string gets the single-line one.
                if (helper.ValueType == typeof(string))
                {
                    // indicates multiline string
                    if (!string.IsNullOrEmpty(helper.Value as string) && ((helper.Value as string).Contains("\n") || (helper.Value as string).Contains("\r")))
                        return MultiStringTemplate;

                    return StringTemplate;
                }

                // Only the nullable DateTime is matched, so a property typed as plain DateTime
                // falls through to UnknownTemplate.
                if (helper.ValueType == typeof(DateTime?))
                    return DateTimeTemplate;

                if (helper.ValueType == typeof(uint) || helper.ValueType == typeof(uint?))
                    return UInt32Template;

                if (helper.ValueType == typeof(int) || helper.ValueType == typeof(int?))
                    return Int32Template;

                if (helper.ValueType == typeof(long) || helper.ValueType == typeof(long?))
                    return Int64Template;

                if (helper.ValueType == typeof(double) || helper.ValueType == typeof(double?))
                    return DoubleTemplate;

                if (helper.ValueType == typeof(float) || helper.ValueType == typeof(float?))
                    return FloatTemplate;

                // This test runs before the bool test; the null check is needed because BaseType
                // on a null type would throw. A nullable enum has ValueType as its base type, not
                // Enum, so it falls through to UnknownTemplate.
                if (helper.ValueType != null && helper.ValueType.BaseType == typeof(Enum))
                    return EnumTemplate;

                if (helper.ValueType == typeof(bool) || helper.ValueType == typeof(bool?))
                    return BoolTemplate;
            }

            // This is reached for non-provider items and for any value type not matched above,
            // including a null ValueType.
            return UnknownTemplate;
        }
    }
}
