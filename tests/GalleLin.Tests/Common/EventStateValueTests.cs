/*
 * Checks a Newtonsoft.Json round trip of an event value read back as BaseEventValue, the hardware
 * attribute on event state IDs, and that CommandMessage.Clone leaves the original untouched by
 * changes to the copy.
 */
using GalleLin.Common;
using Newtonsoft.Json;
using Xunit;

namespace GalleLin.Tests.Common
{
    public class EventStateValueTests
    {
        [Fact]
        public void EventValue_SurvivesJson_ThroughItsValueName()
        {
            BaseEventValue sent = new EventStateValue.AssaAbloyDoor.AccessStatus(
                EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.AccessGranted_RemoteUnlock);

            // The value is read back as the base type, so the JSON must carry enough to rebuild
            // the AccessStatus; the equality check then compares two separate objects.
            var received = JsonConvert.DeserializeObject<BaseEventValue>(JsonConvert.SerializeObject(sent));

            Assert.Equal(EventStateIDs.AssaAbloyDoorAccessStatus, received.StateID);
            Assert.Equal(sent, received);
            Assert.Equal("Access granted: remote unlock", received.ValueID.GetDescriptionAttribute());
        }

        [Fact]
        public void EventCategory_NamesItsObjectType()
        {
            Assert.Equal(ObjectType.LanlatoLock, FindLanlatoLockCategory().GetHardwareAttribute().ObjectTypeID);
            Assert.Null(default(EventStateIDs).GetHardwareAttribute());
        }

        /// <summary>
        /// Scans every EventStateIDs value for the first whose attribute names LanlatoLock; if
        /// there is none, it returns default, which has no attribute, so the test fails.
        /// </summary>
        private static EventStateIDs FindLanlatoLockCategory()
        {
            foreach (EventStateIDs id in System.Enum.GetValues(typeof(EventStateIDs)))
                if (id.GetHardwareAttribute()?.ObjectTypeID == ObjectType.LanlatoLock)
                    return id;
            return default;
        }

        [Fact]
        public void CommandMessage_Clone_HasItsOwnParameters()
        {
            var original = new CommandMessage { ObjectID = 5 };
            original.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardID] = 10;

            var copy = original.Clone();
            copy.AdditionalParameters.Clear();
            copy.ObjectID = 6;

            Assert.Equal(10, original.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardID]);
            Assert.Equal(5, original.ObjectID);
        }
    }
}
