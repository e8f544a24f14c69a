using System;

namespace Common.Data.EventsArgs
{
	//Common keep alive event args used by client and server,
	//after the deprecation of the server anf clients keep alive mechanism.

    public class KeepAliveEventArgs : EventArgs
    {
        public KeepAliveEventArgs()
        { }

        /// <summary>
        /// IsAlive has a private setter, so the parameterless constructor always leaves it false.
        /// </summary>
        public KeepAliveEventArgs(bool isAlive)
        {
            IsAlive = isAlive;
        }

        public bool IsAlive { get; private set; }

        /// <summary>
        /// Factory equivalent to the bool constructor, usable as a method group.
        /// </summary>
        public static KeepAliveEventArgs Create(bool result)
        {
            return new KeepAliveEventArgs(result);
        }
    }
}
