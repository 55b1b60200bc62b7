/*
 * Parameterless exception carrying only the base Exception defaults.
 */
using System;

namespace GalleLin.Communicators.DcdCommunicator
{
    class NoRoomException : Exception
    {
        public NoRoomException()
            : base()
        {
        }
    }



}
