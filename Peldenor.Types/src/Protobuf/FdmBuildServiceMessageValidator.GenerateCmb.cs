using System;
using Telnedex.Model;
using Telnedex;

namespace Peldenor.Types.Protobuf
{
	public partial class FdmBuildServiceMessageValidator : AlveRia.Protobuf.MessageValidator<MessageType>
	{
		// Request
		public static bool ValidateGenerateCmbRequest(dynamic message)
		{
			// cannot be null
			if (message == null) { return false; }

			// stl path is useful and not null or empty
			if (String.IsNullOrEmpty(message.stlFilePath)) { return false; }

			// printer type must be known
			if (message.printerType == null) { return false; }

			// slice height is useful
			if ((double)message.trayInfo.sliceHeight <= 0) { return false; }

			// check part interior
			string partInteriorString = (string)(message.partInfo.partInterior);
			PartInteriorStyles partInterior;
			// TryParse matches member names case-sensitively and also accepts numeric text; a null
			// or empty string returns false, so a missing interior style fails the request.
			if (!Enum.TryParse(partInteriorString, out partInterior))
			{
				return false;
			}

			// check support type
			string suppotTypeString = (string)(message.supportInfo.supportType);
			SupportTypes supportType;
			// The same parse rules apply to the support type; a null string fails here.
			if (!Enum.TryParse(suppotTypeString, out supportType))
			{
				return false;
			}

			// checking passed
			return true;
		}

		// Response
		public static bool ValidateGenerateCmbResponse(dynamic message)
		{
			// cannot be null
			if (message == null) { return false; }

			// get cmb info
			CmbInfo cmbInfo = message.cmbInfo;
			// The runtime binder converts cmbInfo to CmbInfo, so a value of another type throws
			// instead of returning false.
			if (cmbInfo == null) { return false; }

			// all numbers >= 0 ?
			if (cmbInfo.partVolume < 0 || cmbInfo.supportVolume < 0 || cmbInfo.timeEstimate < 0)
			{
				// Zero volumes and a zero time estimate still pass; only negatives fail.
				return false;
			}

			return true;
		}
	}
}
