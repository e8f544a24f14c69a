/*
 * Holds one e-mail address and an enabled flag as a serializable pair; the parameterless
 * constructor leaves the address empty and the flag false.
 */
using System;

/////////////////////////////////////////////////////////////////////

namespace ModelServerTypes
{
	//
	// Serializable-wrapper for a string and enabled bool
	//
	[Serializable]
	public class EMailRecipient
	{
		private bool _bEnabled;
		private string _sAddress = "";

		public EMailRecipient()
		{
		}

		public EMailRecipient(string sAddress, bool bEnabled)
		{
			_sAddress = sAddress;
			_bEnabled = bEnabled;
		}

		public string Address
		{
			get { return _sAddress; }
			set { _sAddress = value; }
		}

		public bool Enabled
		{
			get { return _bEnabled; }
			set { _bEnabled = value; }
		}

		/// <summary>
		/// Produces "address, True" or "address, False".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}, {1}", _sAddress, _bEnabled.ToString());
		}
	}
}
