/*
 * Sends one command message after a delay: Send starts a one-shot timer, and when it fires the
 * timer disposes itself and passes the message to the shared CommandProcessor.
 */
using GalleLin.Common;
using System.Threading;

namespace GalleLin.Services.RoutingManager
{
    class DelayCommand
    {
        CommandMessage commandMessage;
        System.Threading.Timer SendTimer;

        internal void Send(CommandMessage commandMessage, int Delay)
        {
            this.commandMessage = commandMessage;
            SendTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), null, Delay, Timeout.Infinite);
        }

        private void OnTimer(object obj)
        {
            SendTimer.Dispose();
            CommandProcessor.Instance.SendCommandMessage(new CommandMessage[] { commandMessage });
        }
    }
}
