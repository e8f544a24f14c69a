/*
 * Keeps one process-wide session id, which UpdateSession replaces with a new random token;
 * GetSessionId returns null until UpdateSession has run.
 */
using System;

namespace Gatherer.Util
{
    internal class Session
    {
        //refresh every time when a new gatherer process is started
        private static string _sessionId;

        public static void UpdateSession()
        {
            _sessionId = GenerateToken();
        }

        public static string GetSessionId()
        {
            return _sessionId;
        }

        private static string GenerateToken()
        {
            // A GUID's 16 bytes encode to 24 Base64 characters ending in ==. Dropping = and +
            // leaves at most 22 characters, and / can remain.
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace("=", "").Replace("+", "");
        }
    }
}
