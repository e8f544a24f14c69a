/*
 * Sends error reports through the Raygun4Net client, with or without an exception and optionally
 * in the background, and exposes the message and user it reports with.
 */
using System;
using System.Collections.Generic;
using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.Messages;

namespace BootstrapperApp
{
    public interface IRaygunClient
    {
        void SendRaygun(Exception exception, string message, Dictionary<string, object> customData, bool inBackground);
        void SendRaygun(string message, Dictionary<string, object> customData, bool inBackground);
        RaygunMessage raygunMessage { get; set; }
        string User { get; set; }
    }
}
