// Stand-in for the host's message system: question messages asked through WPF's MessageBox.
using System;
using System.Windows;

namespace torneTec.SystemDesk.Core
{
    /// <summary>Answer of a displayed message (same values as WPF's MessageBoxResult).</summary>
    public enum DialogResultCode
    {
        /// <summary>No answer.</summary>
        None = 0,
        /// <summary>OK.</summary>
        OK = 1,
        /// <summary>Cancel.</summary>
        Cancel = 2,
        /// <summary>Yes.</summary>
        Yes = 6,
        /// <summary>No.</summary>
        No = 7
    }

    /// <summary>Look of a message dialog.</summary>
    [Flags]
    public enum DialogFormat
    {
        /// <summary>Shows a title bar.</summary>
        TitleBar = 1,
        /// <summary>Shows a close button.</summary>
        CloseButton = 2,
        /// <summary>Shows Yes and No buttons instead of OK.</summary>
        ButtonYesNo = 4
    }

    /// <summary>Code of a message.</summary>
    public class MessageCode
    {
        /// <summary>Creates a code from the individual code.</summary>
        public MessageCode(string individualCode)
        {
            IndividualCode = individualCode;
        }

        /// <summary>Gets the individual code.</summary>
        public string IndividualCode { get; }
    }

    /// <summary>Marks a message class whose text is shown as is.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RawMessageSupportAttribute : Attribute
    {
    }

    /// <summary>Helpers for displayed messages.</summary>
    public static class MessageHelper
    {
        /// <summary>A message that was displayed, with its answer.</summary>
        public class DisplayedMessageAdapter
        {
            /// <summary>Creates the adapter for an answer.</summary>
            public DisplayedMessageAdapter(DialogResultCode dialogResult)
            {
                DialogResult = dialogResult;
            }

            /// <summary>Gets the answer.</summary>
            public DialogResultCode DialogResult { get; }
        }
    }

    /// <summary>A question to the user.</summary>
    public abstract class QuestionMessage
    {
        /// <summary>Gets the message code.</summary>
        public abstract MessageCode Code { get; }

        /// <summary>Gets the individual code.</summary>
        public abstract string IndividualCode { get; }

        /// <summary>Gets the question text.</summary>
        public abstract string MessageString { get; }

        /// <summary>Gets or sets the module name, shown as caption.</summary>
        public string ModuleName { get; set; }

        /// <summary>Gets or sets the look of the dialog.</summary>
        public DialogFormat DialogFormat { get; set; }

        /// <summary>Submits the message for display.</summary>
        public QuestionMessage Submit()
        {
            return this;
        }

        /// <summary>Asks the question in a message box and returns the answer.</summary>
        public MessageHelper.DisplayedMessageAdapter Display()
        {
            MessageBoxButton buttons = (DialogFormat & DialogFormat.ButtonYesNo) != 0 ? MessageBoxButton.YesNo : MessageBoxButton.OK;
            return new MessageHelper.DisplayedMessageAdapter(
                (DialogResultCode)MessageBox.Show(MessageString, ModuleName, buttons, MessageBoxImage.Question));
        }
    }
}
