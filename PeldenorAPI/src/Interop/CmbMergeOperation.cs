/*
 * Wraps a native merge operation built from the application handle, a cmb pack and merge options.
 * Merge runs the native merge and decodes its serialized response. Any failure is logged and
 * becomes a response holding a modeler merge-error diagnostic, so callers check diagnostic_info
 * instead of catching. AddImage loads an image from a data URL and passes its properties and bytes
 * to the native operation, returning false on any failure.
 */
using System;
using System.Runtime.InteropServices;
using Telnedex.Model;
using Telnedex.Cmb;
using Telnedex.Enumerations;

namespace PeldenorAPI.Interop
{
	public class CmbMergeOperation : NativeResource
	{
		private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		public CmbMergeOperation(PeldenorApplication app, CmbPack pack, CmbMergeOptions options)
			: base(PeldenorInterop.deleteMergeOperation)
		{
			_resource = PeldenorInterop.createMergeOperation(app.App, pack.Resource, options.Resource);
		}

		public MergeCmbsResponse Merge(string configPath, bool directConfig = false)
		{
			IntPtr bytes = IntPtr.Zero;
			int bytesSize = 0;
			MergeCmbsResponse response;
			try
			{
				PeldenorInterop.merge(Resource, configPath, directConfig, out bytes, out bytesSize);
				if (bytes == IntPtr.Zero || bytesSize <= 0)
				{
					Marshal.FreeCoTaskMem(bytes);
					// This throw is caught by the handler below, so an empty response buffer ends
					// up as the same diagnostic error response as any other exception.
					throw new OperationException(OperationException.GENERIC, "CmbMergeOperation Operation failed.");
				}

				response = PeldenorInterop.ProtoDeserialize<MergeCmbsResponse>(bytes, bytesSize);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Failed to merge");
				response = new MergeCmbsResponse();
				ErrorUtils.setProtoError(response.diagnostic_info, DiagnosticInfoErrorCategory.DIEC_MODELER, DiagnosticInfoStatusCode.DISC_MERGE_ERROR, "Failed to merger cmbs", "", "", "");
			}

			return response;
		}

		public bool AddImage(DataUrl urlImageData)
		{
			try
			{
				var cmbImage = CmbImage.LoadFromData(urlImageData);
				// A null image, an UNKNOWN type or an empty byte buffer each return false before
				// anything reaches native code.
				if (cmbImage == null)
				{
					return false;
				}
				if (cmbImage.ImageType == CmbImageType.UNKNOWN)
				{
					Logger.Error("Unknown image type for image: " + urlImageData);
					return false;
				}

				byte[] buffer = cmbImage.Bytes;
				if (buffer == null || buffer.Length == 0)
				{
					Logger.Error("Failed to get a bytes for image: " + urlImageData);
					return false;
				}

				PeldenorInterop.addImage(Resource, cmbImage.ImageType,
						cmbImage.ImageContent, cmbImage.ImageWidth,
						cmbImage.ImageHeight, cmbImage.ImageName,
						cmbImage.ByteCount, buffer);
				return true;
			}
			catch (Exception e)
			{
				Logger.Error(e, "Failed to merge image: " + urlImageData);
			}
			return false;
		}
	}
}
