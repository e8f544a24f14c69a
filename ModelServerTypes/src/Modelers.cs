using System;
using System.Text;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;

namespace ModelServerTypes
{
	/// <summary>
	/// List of Modeler objects, indexed by UDN
	/// </summary>
	public class Modelers : SortedList
	{
		public Modelers()
		{
		}

		public void Add(Modeler objModeler)
		{ 
			// Keyed by UDN; SortedList throws ArgumentException on a duplicate UDN or a null key.
			Add(objModeler.UDN, objModeler);
		}

		public new Modeler this[string sUDN]
		{
			get
			{
				// An unknown UDN gives index -1, so the getter and the setter throw
				// ArgumentOutOfRangeException rather than returning null.
				return GetByIndex(IndexOfUDN(sUDN));
			}
			set
			{
				SetByIndex(IndexOfUDN(sUDN), value);
			}
		}

		public new bool ContainsUDN(string sUDN)
		{
			return base.Contains(sUDN);
		}
		/// <summary>
		/// index into this as a strongly-typed list
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public new Modeler GetByIndex(int index)
		{
			return (Modeler) base.GetByIndex(index);
		}

		/// <summary>
		/// Retreive a key from this list by index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public new string GetUDN(int index)
		{
			return (string) base.GetKey(index);
		}

		public new int IndexOfUDN(string sUDN)
		{
			return base.IndexOfKey(sUDN);
		}


		public new void Remove(string sUDN)
		{
			base.Remove(sUDN);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for(int i=0; i<this.Count; i++) {
				// Lines are numbered from 0 in sorted UDN order, not in insertion order.
				sb.AppendFormat("{0} - {1}\n", i.ToString(), base.GetByIndex(i).ToString());
			}
			return sb.ToString();
		}
	} // class Modelers
} // namespace ModelServerTypes
