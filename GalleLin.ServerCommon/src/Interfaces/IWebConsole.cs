/*
 * Serves a web console on a port and builds response bodies from a callback.
 */
using System;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IWebConsole
    {
        void Start(int Port, Func<string> getResponseBody);
        void Stop();
    }
}
