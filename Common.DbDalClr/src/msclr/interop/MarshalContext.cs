/*
 * Helper types for marshaling strings between managed and native code. marshal_context keeps a
 * linked list of cleanup objects and, when disposed, disposes each entry that implements
 * IDisposable. HGlobalStringMarshaler copies a string into unmanaged global memory as UTF-16,
 * writes the native pointer through its char** argument, and frees the block on Dispose.
 * UnmanagedPointerHolder passes its pointer to Module1.cby on Dispose. Node types carry a static
 * _Needs_Context flag, true on the base and hidden with false on the plain and flagged nodes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class context_node_base
    {
        public context_node_base()
        {
        }

        public static bool _Needs_Context = true;
    }

    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        private void CleanUp()
        {
            // Entries that are not IDisposable are skipped rather than causing an error.
            foreach (object item in _clean_up_list)
            {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Cleanup runs only for an explicit Dispose; with disposing false nothing is released.
            if (disposing)
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public class MarshalContextTagV
        {
            public MarshalContextTagV()
            {
            }
        }

        public class MarshalContextTagX
        {
            public MarshalContextTagX()
            {
            }
        }
    }

    internal unsafe class UnmanagedPointerHolder : context_node_base, IDisposable
    {
        private sbyte* _ptr;

        private void Release()
        {
            Module1.cby(_ptr);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Release runs whatever the disposing flag, so the pointer is handed to Module1.cby on
            // either path.
            Release();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal unsafe class HGlobalStringMarshaler : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public HGlobalStringMarshaler(char** toObject, string fromObject)
        {
            // StringToHGlobalUni allocates a null-terminated UTF-16 copy; a null string yields
            // IntPtr.Zero, which FreeString then skips.
            _ip = Marshal.StringToHGlobalUni(fromObject);
            *toObject = (char*)_ip.ToPointer();
        }

        private void FreeString()
        {
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            FreeString();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class PlainContextNode : context_node_base
    {
        public PlainContextNode()
        {
        }

        /// <summary>
        /// The new modifier hides the base flag: reading it through PlainContextNode gives false,
        /// while context_node_base._Needs_Context stays true.
        /// </summary>
        public static new bool _Needs_Context = false;
    }

    internal class FlaggedContextNode : context_node_base
    {
        public FlaggedContextNode()
        {
        }

        public static new bool _Needs_Context = false;
    }
}
