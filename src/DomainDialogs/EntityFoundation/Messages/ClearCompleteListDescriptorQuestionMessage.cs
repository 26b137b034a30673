using System;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Messages
{
    /// <summary>
    /// Messageclass for CompleteListeDescriptor Clear-Operation
    /// </summary>
    [RawMessageSupport]
    public class ClearCompleteListDescriptorQuestionMessage : QuestionMessage
    {
        /// <summary>
        /// This default lasts only until the constructor runs, and the only constructor always
        /// overwrites it, even with null.
        /// </summary>
        private string propertyName = "UNKOWN";

        /// <summary>
        /// Gets the message code of this object;
        /// </summary>
        public override MessageCode Code
        {
            get
            {
                // A new MessageCode is built on every read, always from IndividualCode.
                return new MessageCode(IndividualCode);
            }
        }

        /// <summary>
        /// Gets the message code representing the message code of this error or warning itself
        /// This has to be unique within the torneTec.SystemDesk.DomainDialogs.EntityFoundation.Messages namespace.
        /// i = individual random value, s = scope, c = class code, number = message code
        /// NOTE: can be used with message resources:      MessageCode.[ErrorWarningMessage | QuestionMessageBox] "i_s_c_1234" (like: WW1152)
        /// </summary>
        public override string IndividualCode
        {
            get
            {
                // The code includes the AppDomain's friendly name, so the same message gets a
                // different code in each application domain.
                return "7925763692579_" + AppDomain.CurrentDomain.FriendlyName + "_125791_1";
            }
        }

        /// <summary>
        /// Gets the displayable message as string.
        /// </summary>
        public override string MessageString
        {
            get
            {
                // The property name passed to the constructor is put into the text; a null name
                // shows as an empty string.
                return string.Format("Primitive content in collection {0} will be deleted!\nDo you want to delete the entries?", this.propertyName);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearCompleteListDescriptorQuestionMessage"/> class.
        /// </summary>
        public ClearCompleteListDescriptorQuestionMessage(string propertyName)
        {
            this.propertyName = propertyName;
            ModuleName = Resources.SystemDeskComponentName;
            // Asked with yes/no buttons so the caller can confirm the clear.
            DialogFormat = DialogFormat.TitleBar
                            | DialogFormat.CloseButton
                            | DialogFormat.ButtonYesNo;
        }
    }
}
