/*
 * Reports errors; every argument is optional, so an exception, a message or custom data can be
 * sent alone.
 */
using System;
using System.Collections.Generic;

namespace BootstrapperApp
{
    public interface IErrorNotifier
    {
        void Send(Exception exception = null, string message = "", Dictionary<string, object> customData = null, bool inBackground = false);
    }
}
