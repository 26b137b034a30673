/*
 * An attached behavior that lets a Button run a validation command on click. If the button's
 * validation view is a NamedEntityPropertyViewControl whose data context is valid, it then
 * collapses that control's validation panel. Setting the command attaches the click handler, and
 * the handler reads both attached values at click time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    public class ValidationClickBehavior
    {
        #region methods

        /// <summary>Set the click event of the control</summary>
        /// <param name="target">  Control </param>
        /// <param name="value">Command on click </param>
        public static void SetValidationClickBehavior(DependencyObject target, ICommand value)
        {
            target.SetValue(ValidationClickBehaviorProperty, value);
        }

        /// <summary>Set the refreshview of the control</summary>
        /// <param name="target">  Control </param>
        /// <param name="value">View to refresh </param>
        public static void SetValidationView(DependencyObject target, UserControl value)
        {
            target.SetValue(ValidationViewProperty, value);
        }
        #endregion
        #region Dependency Properties

        /// <summary>
        /// Its change callback only subscribes or unsubscribes the click handler. The command
        /// itself is read from the button when it is clicked.
        /// </summary>
        public static DependencyProperty ValidationClickBehaviorProperty = DependencyProperty.RegisterAttached("ValidationClickBehavior", typeof(ICommand), typeof(ValidationClickBehavior),
            new UIPropertyMetadata(MouseClickFired));
        public static DependencyProperty ValidationViewProperty = DependencyProperty.RegisterAttached("ValidationView", typeof(UserControl), typeof(ValidationClickBehavior));
        #endregion

        /// <summary>Attaches or detaches the click handler when the command is set or cleared</summary>
        /// <param name="target">Button the behavior is attached to</param>
        /// <param name="e">Event arguments</param>
        private static void MouseClickFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {

            Button control = target as Button;

            if (control != null)
            {
                // Only changes from null to a command, or from a command to null, touch the
                // subscription. Replacing one command with another keeps a single handler, and the
                // next click uses the new command.
                if (e.NewValue != null && e.OldValue == null)
                {
                    control.Click += MouseClick;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    control.Click -= MouseClick;
                }
            }
        }

        private static void MouseClick(object sender, RoutedEventArgs e)
        {
            Control target = sender as Control;
            // A validation view of any other UserControl type gives null here, so only the command
            // runs.
            NamedEntityPropertyViewControl control = target.GetValue(ValidationViewProperty) as NamedEntityPropertyViewControl;

            ICommand command = (ICommand)target.GetValue(ValidationClickBehaviorProperty);

            // The command is called with a null parameter and is skipped entirely when it cannot
            // run.
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
                //Collapse the validationview if datacontext is valid
                if (control != null)
                {
                    control.validateButton.ToolTip = Resources.NamedEntityPropertyViewControlValidateRefreshToolTip;
                    // IsValid is read after the command ran, so it reflects this validation. Only
                    // a valid result with an open expander collapses the panel and marks it as not
                    // expandable.
                    if (control.DataContext != null && ((IEntityPropertyViewModel)control.DataContext).IsValid && control.ValidationExpander.IsExpanded)
                    {
                        control.ValidationExpander.IsExpanded = false;
                        ((IEntityPropertyViewModel)control.DataContext).IsValidationExpandable = false;
                    }
                }
            }
        }

    }
}
