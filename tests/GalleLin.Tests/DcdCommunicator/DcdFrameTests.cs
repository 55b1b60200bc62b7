using System;
using System.Reflection;
using DcdDevice;
using GalleLin.Communicators.DcdCommunicator;
using Xunit;

namespace GalleLin.Tests.DcdCommunicator
{
    /// <summary>
    /// The frame rule of GalleLin.Communicators.DcdCommunicator's driver (RequestPacket builds, AnswerPacket parses): STX, protocol
    /// char, site as three digits, data, XOR of everything after STX as two hex digits, ETX. The
    /// driver's classes are internal: reached by reflection.
    /// </summary>
    public class DcdFrameTests
    {
        private static readonly Assembly Driver = typeof(GalleLin.Communicators.DcdCommunicator.DcdCommunicator).Assembly;

        private static object Answer(byte[] frame)
        {
            var answer = Activator.CreateInstance(Driver.GetType("GalleLin.Communicators.DcdCommunicator.Driver.AnswerPacket"), true);
            var buffer = (byte[])answer.GetType().GetProperty("Buffer").GetValue(answer);
            Array.Copy(frame, buffer, frame.Length);
            answer.GetType().GetProperty("Length").SetValue(answer, frame.Length);
            answer.GetType().GetMethod("Parse").Invoke(answer, null);
            return answer;
        }

        private static T Get<T>(object answer, string name) => (T)answer.GetType().GetProperty(name).GetValue(answer);

        [Fact]
        public void A_history_request_the_driver_builds_parses_with_its_site_and_checksum_and_a_corrupted_frame_is_rejected()
        {
            var type = Driver.GetType("GalleLin.Communicators.DcdCommunicator.Driver.REQUESTEVENTHISTORY");
            var request = Activator.CreateInstance(type, true);
            type.GetField("wSiteNumber").SetValue(request, (ushort)123);
            type.GetProperty("Mode").SetValue(request, Enum.Parse(type.GetNestedType("ModeEnum", BindingFlags.NonPublic | BindingFlags.Public), "History"));
            var packet = type.GetMethod("GetRequestPacket").Invoke(request, null);
            var frame = (byte[])packet.GetType().GetProperty("Buffer").GetValue(packet);

            var answer = Answer(frame);
            Assert.Equal(new byte[] { 0x02, 215 }, frame[..2]);
            Assert.True(Get<bool>(answer, "IsCrcOK"));
            Assert.Equal((ushort)123, answer.GetType().GetMethod("GetSite").Invoke(answer, new object[] { 2 }));
            // The stand-in device frames its answers by the same rule.
            Assert.Equal(frame, DcdDeviceStub.Frame(215, 123, Array.Empty<byte>()));

            var corrupted = (byte[])frame.Clone();
            corrupted[3] ^= 0x01; // one site digit changed: the checksum no longer matches
            Assert.False(Get<bool>(Answer(corrupted), "IsCrcOK"));
        }
    }
}
