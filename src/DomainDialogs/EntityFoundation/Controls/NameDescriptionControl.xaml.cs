/*
 * User control with name and description text boxes whose IsEnabled and IsReadOnly dependency
 * properties are pushed to the boxes by change callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    /// <summary>
    /// Interaction logic for NameDescriptionControl.xaml
    /// </summary>
	public partial class NameDescriptionControl : UserControl
	{
        public NameDescriptionControl()
		{
            InitializeComponent();
            // Both properties are registered without a default value, so they start as false.
            // Setting IsEnabled to true is therefore a change that runs IsEnabledChanged and
            // enables both boxes. Setting IsReadOnly to false is no change and runs no callback.
            SetValue(IsEnabledProperty, true);
            SetValue(IsReadOnlyProperty, false);
		}

		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.RegisterAttached( "IsReadOnly", typeof(bool), typeof(NameDescriptionControl), new PropertyMetadata( new PropertyChangedCallback( IsReadOnlyChanged ) ) );
        /// <summary>
        /// This IsEnabled is registered on this class and hides the inherited UIElement.IsEnabled.
        /// It leaves the control's own enabled state alone and acts only on the two boxes.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(NameDescriptionControl), new PropertyMetadata(new PropertyChangedCallback(IsEnabledChanged)));

		public bool IsReadOnly
		{
			get { return (bool)this.GetValue( IsReadOnlyProperty ); }
			set { this.SetValue( IsReadOnlyProperty, value ); }
		}

        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

		/// <summary>
		/// Enabled is applied to the name and description boxes together; read-only only to the
		/// description box, since the name box only shows the short name and is always read-only.
		/// </summary>
		private static void IsReadOnlyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			NameDescriptionControl control = (NameDescriptionControl)d;
			control.txtDescription.IsReadOnly = (bool)e.NewValue;
		}

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NameDescriptionControl control = (NameDescriptionControl)d;
            bool newValue = (bool)e.NewValue;
            control.txtName.IsEnabled = newValue;
            control.txtDescription.IsEnabled = newValue;
        }
	}
}
