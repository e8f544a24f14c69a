/*
 * Provides the marshaling helpers in msclr.interop. context_node_base holds a static
 * _Needs_Context flag that is true, and NoContextNodeA and NoContextNodeB hide it with false.
 * marshal_context keeps a linked list of cleanup objects and, on explicit Dispose, disposes each
 * entry that implements IDisposable, in list order. MarshaledString copies a string into unmanaged
 * UTF-16 memory and frees it on dispose. UnmanagedBlockHandle hands its pointer to Module1.bys
 * when disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr
{
	namespace interop
	{
		class context_node_base
		{
			public static bool _Needs_Context = true;
		}

		class marshal_context : IDisposable
		{
			// This linked list contains the cleanup parameters for all allocations of the children
			// When the context goes out of scope, this list assists in cleaning memory in case of an exception
			internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

			protected virtual void Dispose(bool explicitDisposing)
			{
				if (explicitDisposing)
				{
					// Entries that are not IDisposable are skipped rather than causing an error.
					// On the false path the list is left untouched.
					foreach (object item in _clean_up_list)
					{
						IDisposable disposableObject = item as IDisposable;
						if (disposableObject != null)
						{
							disposableObject.Dispose();
						}
					}
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			public class MarshalScopeOne
			{
			}

			public class MarshalScopeTwo
			{
			}
		}

		unsafe class UnmanagedBlockHandle : context_node_base, IDisposable
		{
			private sbyte* _ptr;

			private void FreeBlock()
			{
				Module1.bys(_ptr);
			}

			[HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose(bool disposing)
			{
				// Both branches pass _ptr to Module1.bys; one calls it directly and the other goes
				// through FreeBlock.
				if (disposing)
				{
					Module1.bys(_ptr);
				}
				else
				{
					FreeBlock();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		class MarshaledString : context_node_base, IDisposable
		{
			private IntPtr _ip;

			public unsafe MarshaledString(char** _to_object, string _from_object)
			{
				// Allocates a null-terminated UTF-16 copy in the global heap. A null string yields
				// IntPtr.Zero, so the caller receives a null char pointer.
				_ip = Marshal.StringToHGlobalUni(_from_object);
				*_to_object = (char*)_ip.ToPointer();
			}

			private void FreeString()
			{
				// Resetting _ip after freeing makes any later call a no-op, so disposing twice
				// frees only once.
				if (_ip != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(_ip);
					_ip = IntPtr.Zero;
				}
			}

			[HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					FreeString();
				}
				else
				{
					FreeString();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		class NoContextNodeA : context_node_base
		{
			/// <summary>
			/// Static fields do not dispatch virtually. NoContextNodeA._Needs_Context reads false,
			/// while access through context_node_base still reads true.
			/// </summary>
			public static new bool _Needs_Context = false;
		}

		class NoContextNodeB : context_node_base
		{
			public static new bool _Needs_Context = false;
		}
	}
}
