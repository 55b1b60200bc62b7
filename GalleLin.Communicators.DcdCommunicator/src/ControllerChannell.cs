using System;
using System.Threading.Tasks;
using GalleLin.Communicators.DcdCommunicator.Driver;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// A controller's way to its channel. Requests wait their turn by priority, are sent on the
    /// channel, and their outcome moves the site's state: an answer makes it Online, a connection
    /// failure or a site that does not answer makes it offline (ControllerObjectOffline), a NAK to
    /// the owner name makes it InvalidOwnerID.
    /// </summary>
    internal class ControllerChannell
    {
        private readonly ControllerObject controllerObject;
        private readonly PriorityLock priorityLock = new PriorityLock(6);

        public ControllerChannell(ControllerObject controllerObject)
        {
            this.controllerObject = controllerObject;
        }

        /// <summary>
        /// Null while the site is disabled.
        /// </summary>
        public ChannelObject Channel { get; set; }

        /// <summary>
        /// Returns the answer, which stays empty when a device behind the site did not answer.
        /// </summary>
        public async Task<AnswerPacket> SendRequestPacket(IPacket packet, CommandMessageEx.PriorityEnum priority)
        {
            RequestPacket request = packet.GetRequestPacket();
            AnswerPacket answer = new AnswerPacket();
            ChannelResult result;
            using (await priorityLock.LockAsync((int)priority))
            {
                var channel = Channel ?? throw new ControllerObjectOffline("The site has no channel");
                try
                {
                    result = await channel.SendRequestPacket(request, answer, controllerObject);
                }
                catch (ControllerObjectOffline e)
                {
                    await controllerObject.SetState(ControllerObject.StateEnum.NetworkOffline, e.Detail);
                    throw;
                }
            }
            switch (result)
            {
                case ChannelResult.Canceled:
                    throw new OperationCanceledException();
                case ChannelResult.NoAnswer:
                    if (request.ReplyNeeded == RequestPacket.ReplyMode.Device)
                    {
                        return answer;
                    }
                    await controllerObject.SetState(ControllerObject.StateEnum.Offline, "No answer");
                    throw new ControllerObjectOffline("No answer");
            }
            if (packet is SYSTEMNAMEPACKET && answer.ParseResult == AnswerPacket.ParseRet.NAK)
            {
                await controllerObject.SetState(ControllerObject.StateEnum.InvalidOwnerID);
                throw new ControllerObjectOffline("Invalid owner ID");
            }
            if (answer.IsValid)
            {
                await controllerObject.SetState(ControllerObject.StateEnum.Online);
            }
            return answer;
        }
    }
}
