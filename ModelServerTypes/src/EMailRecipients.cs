/*
 * Stores recipients in a SortedList keyed by their address, so index and enumeration order follow
 * the sorted addresses and each address can appear only once. Typed accessors cast stored entries
 * back to EMailRecipient, and lookups by address go through IndexOfAddress.
 */
using System;
using System.Collections;
using System.Text;

/////////////////////////////////////////////////////////////////////

namespace ModelServerTypes
{
	/// <summary>
	/// Sorted list of e-mail recipients keyed by address.
	/// </summary>
	[Serializable]
	public class EMailRecipients : SortedList
	{
		public EMailRecipients()
		{
		}

		/// <summary>
		/// The Address at the time of adding becomes the key, and a duplicate address makes
		/// SortedList throw ArgumentException.
		/// </summary>
		public void Add(EMailRecipient objRecipient)
		{
			base.Add(objRecipient.Address, objRecipient);
		}

		public EMailRecipient this[string sAddress]
		{
			// An unknown address gives index -1, which makes the index lookup throw.
			get { return GetByIndex(IndexOfAddress(sAddress)); }
			// The key stays as given even if the new recipient's Address differs from it.
			set { SetByIndex(IndexOfAddress(sAddress), value); }
		}

		public bool ContainsAddress(string sAddress)
		{
			return base.Contains(sAddress);
		}

		public bool ContainsIgnoreCase(string sAddress)
		{
			bool bFound = false;
			// Stored keys are case-sensitive, so this scans every key with a case-insensitive
			// compare instead of doing a keyed lookup.
			foreach (string sKey in base.Keys)
			{
				if (string.Compare(sAddress, sKey, true) == 0)
				{
					bFound = true;
				}
			}
			return bFound;
		}

		public new EMailRecipient GetByIndex(int index)
		{
			return (EMailRecipient)base.GetByIndex(index);
		}

		public string GetAddress(int index)
		{
			return (string)base.GetKey(index);
		}

		public int IndexOfAddress(string sAddress)
		{
			return base.IndexOfKey(sAddress);
		}

		public void Remove(string sAddress)
		{
			base.Remove(sAddress);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < base.Count; i++)
			{
				sb.AppendFormat("{0} - {1}\n", i.ToString(), base.GetByIndex(i).ToString());
			}
			return sb.ToString();
		}
	}
}
