/*
 * Reads a cmb file's moves through native code and feeds them to the reader held by
 * GenericCmbProcessor. processAll passes readCmbMoves three callbacks, OnNewLayer, OnMoveCallback
 * and OnToolpathCallback. A negative result becomes an InteropException; any exception goes to the
 * reader's Error and is rethrown. Done runs afterwards whenever a reader is set.
 */
using Telnedex.Cmb;
using System;
using System.Runtime.InteropServices;
using Telnedex.Exceptions;

namespace PeldenorAPI.Interop
{
	public class CmbProcessor<T> : GenericCmbProcessor<T>
	{
		private readonly PeldenorApplication _app;

		public CmbProcessor(PeldenorApplication app, string cmbFile, ICmbReader<T> reader) : base(cmbFile, reader)
		{
			_app = app;
		}

		protected override void processAll()
		{
			PeldenorInterop.NewLayerCallback newLayerCallback = OnNewLayer;
			PeldenorInterop.NewMoveCallback newMoveCallback = OnMoveCallback;
			PeldenorInterop.NewToolpathCallback newToolpathCallback = OnToolpathCallback;

			// Prevent the GC from disposing of these.
			GCHandle? layerHandle = null;
			GCHandle? moveHandle = null;

			try
			{
				// Normal GCHandles keep these delegate objects reachable while native code may
				// call them; the finally block frees them once readCmbMoves has returned.
				layerHandle = GCHandle.Alloc(newLayerCallback);
				moveHandle = GCHandle.Alloc(newMoveCallback);

				int result = PeldenorInterop.readCmbMoves(_app.App, _cmbFile, newLayerCallback, newMoveCallback, newToolpathCallback);
				if (result < 0)
				{
					throw new InteropException("Error reading cmb:" + result);
				}
			}
			catch (Exception ex)
			{
				_reader?.Error(ex);
				throw;
			}
			finally
			{
				layerHandle?.Free();
				moveHandle?.Free();
				_reader?.Done();
			}
		}
	}
}
