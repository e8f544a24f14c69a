/*
 * Runs registered cleanup callbacks when the app domain unloads or the process exits. A single
 * static instance, built when the type initializes, hooks SingletonDomainUnload to both events.
 * AddHandler prepares each callback for constrained execution and pushes it onto the instance,
 * which is itself a Stack. At unload the stack is walked under the same lock, so the newest
 * callback runs first. A serializable exception type is declared alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;

namespace CrtImplementationDetails
{
    class ModuleUninitializer : Stack
    {
        static object @lock = new object();

        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            lock (@lock)
            {
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
        }

        [SecuritySafeCritical]
        ModuleUninitializer()
        {
            var handler = new EventHandler(SingletonDomainUnload);

            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [SecurityCritical]
        [PrePrepareMethod]
        void SingletonDomainUnload(object source, EventArgs arguments)
        {
            lock (@lock)
            {
                foreach (EventHandler handler in this)
                {
                    // Walking the stack does not pop it, so handlers stay registered. If a handler
                    // throws, the loop ends and the handlers pushed earlier are not called.
                    handler(source, arguments);
                }
            }
        }
    }

    [Serializable]
    class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
