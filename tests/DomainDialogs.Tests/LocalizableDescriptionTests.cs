/*
 * Tests that LocalizableDescriptionAttribute looks up its Description by resource key in the
 * Resources class. The first test reads the attribute from fields of CseCodeEnum, and the second
 * checks that a key with no text gives null.
 */
using System.Reflection;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Localizable;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using Xunit;

namespace DomainDialogs.Tests
{
    public class LocalizableDescriptionTests
    {
        private static string DescriptionOf(CseCodeEnum value)
        {
            return typeof(CseCodeEnum).GetField(value.ToString())
                .GetCustomAttribute<LocalizableDescriptionAttribute>().Description;
        }

        [Fact]
        public void CseCodeShowsTheTextOfItsResourceKey()
        {
            // The expected text, including its quotes, is the resource's value for this member's
            // key.
            Assert.Equal("\"1 µs\"", DescriptionOf(CseCodeEnum.Time_1µs));
            Assert.Equal("Revolution", DescriptionOf(CseCodeEnum.Angel_Revolution));
        }

        [Fact]
        public void AKeyWithoutTextGivesNull()
        {
            var attribute = new LocalizableDescriptionAttribute("NoSuchKey", typeof(Resources));

            Assert.Null(attribute.Description);
            // The description is read a second time to check that a repeated read also gives null.
            Assert.Null(attribute.Description);
        }
    }
}
