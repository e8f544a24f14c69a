using System;
using System.Threading;

namespace Tests.Shared
{
    internal static class Wait
    {
        public static void Until(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("The expected state was not reached in time.");
                }
                Thread.Sleep(200);
            }
        }
    }
}
