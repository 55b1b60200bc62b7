/*
 * Checks Converter's lenient reading of numbers and enums, with its defaults, and the comma-list
 * extension to integers.
 */
using System;
using GalleLin.Common;
using Xunit;

namespace GalleLin.Tests.Common
{
    public class ConverterTests
    {
        [Fact]
        public void ToInt32_FallsBackToDefault_ForTextAndNullsItCannotRead()
        {
            // Spaces around a number are tolerated, while mixed text or DBNull.Value gives the
            // default 7; null without a default gives 0.
            Assert.Equal(42, Converter.ToInt32(" 42 ", 7));
            Assert.Equal(7, Converter.ToInt32("4x2", 7));
            Assert.Equal(7, Converter.ToInt32(DBNull.Value, 7));
            Assert.Equal(0, Converter.ToInt32(null));
        }

        [Fact]
        public void ToEnum_ReadsNameOrNumber_AndGivesDefaultForUnknownText()
        {
            Assert.Equal(ObjectType.DCDDoor, Converter.ToEnum<ObjectType>("dcddoor"));
            Assert.Equal(ObjectType.MercuryDoor, Converter.ToEnum<ObjectType>(52));
            Assert.Equal(ObjectType.Undefined, Converter.ToEnum<ObjectType>("NoSuchType"));
        }

        [Fact]
        public void StringToArrayOfInt_DropsEmptyAndUnreadableEntries()
        {
            // Empty and unreadable entries are skipped with order kept, and a null string gives an
            // empty array instead of throwing.
            Assert.Equal(new[] { 3, 7 }, "3,,x,7".StringToArrayOfInt());
            Assert.Empty(((string)null).StringToArrayOfInt());
        }
    }
}
