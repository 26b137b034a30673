/*
 * Tests how the Advanced tree's view model counts validation messages for each property. It also
 * checks the text and change notices these messages produce, and that deleting the messages clears
 * them.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl;
using Xunit;

namespace DomainDialogs.Tests
{
    /// <summary>
    /// The Advanced tree's root counts its own validation errors and warnings.
    /// </summary>
    public class ExtendedControlValidationTests
    {
        [Fact]
        public void ErrorsAndWarningsAreCountedOncePerProperty()
        {
            var tree = new ExtendedControlViewModel();

            // The second error for "this" is expected to replace the first rather than add to the
            // count. The later text is what Error reports.
            tree.AddValidationError("this", ElementCheckResult.Failure("Name is taken"));
            tree.AddValidationError("this", "Name is still taken");
            tree.AddValidationError("Value", "Odd value", Severity.Warning);
            // An Info message is expected to count as neither an error nor a warning. A successful
            // check result adds nothing.
            tree.AddValidationError("Value", "Just so", Severity.Info);
            tree.AddValidationError("Other", ElementCheckResult.Success());

            Assert.Equal(1, tree.ErrorCount);
            Assert.True(tree.HasValidationErrors);
            Assert.Equal(1, tree.WarningCount);
            Assert.Equal("ErrorType=Critical;ErrorContent=Name is still taken", tree.Error);
            Assert.Equal("ErrorType=Warning;ErrorContent=Odd value", tree["Value"]);

            tree.DeleteValidationError("this");
            tree.DeleteValidationError("Value");

            Assert.False(tree.HasValidationErrors);
            Assert.False(tree.HasValidationWarnings);
            Assert.Equal(string.Empty, tree["Value"]);
        }

        [Fact]
        public void AWarningTellsTheCellsOfItsMessageAndState()
        {
            var tree = new ExtendedControlViewModel();
            var changed = new System.Collections.Generic.List<string>();
            tree.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            tree.AddValidationError("this", "Odd", Severity.Warning);

            // "Item[]" is the indexer's property name. Bound cells use it to reread the message
            // for each property.
            Assert.Contains("Item[]", changed);
            Assert.Contains("HasValidationWarnings", changed);
        }
    }
}
