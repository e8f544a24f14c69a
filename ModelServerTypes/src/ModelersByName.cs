using System;
using System.Collections;
using System.Text;

namespace ModelServerTypes
{
	/// <summary>
	/// List of Modeler objects, indexed by name
	/// Note that Content property of DataGridView controls in Windows Forms can only be
	/// lists of type ArrayList, so ModelersByName is not immediately bound to a grid on 
	/// a Windows Form
	/// </summary>
	[Serializable()]
	public class ModelersByName : SortedList
	{
		// debug only
		static private int _numinst = 0;
		private int    _inst = 0;

		public ModelersByName()
		{
			_numinst++;
			_inst = _numinst;
		}
		~ModelersByName()
		{
		}

		public ModelersByName Clone()
		{
			ModelersByName retList = new ModelersByName();
			for (int i=0; i<this.Count; i++)
			{
				Modeler addMod = GetByIndex(i);
				// Each modeler is cloned, so editing the copy leaves this list's modelers
				// unchanged.
				retList.Add((Modeler) addMod.Clone());
			}
			return retList;
		}

		public void Add(Modeler objModeler)
		{ 
			// A modeler whose name is already present is dropped silently, so the first one added
			// with a name wins.
			if (!ContainsName(objModeler.Name))
			{
				base.Add(objModeler.Name, objModeler);
			}
		}

		public new Modeler this[string sName]
		{
			get
			{
				// An unknown name gives index -1, and the getter and the setter then throw
				// ArgumentOutOfRangeException.
				return GetByIndex(IndexOfName(sName));
			}
			set
			{
				SetByIndex(IndexOfName(sName), value);
			}
		}

		public new bool ContainsName(string sName)
		{
			return base.Contains(sName);
		}

		/// <summary>
		/// Returns the first modeler that counts as the same device as comp, or null if none does.
		/// When both have a UDN, only the UDN is compared. When neither has one, IP address and
		/// internal model must match. When just one has a UDN, the name must match as well.
		/// </summary>
		public Modeler SmartMatch(Modeler comp)
		{
			Modeler retVal = null;
			for(int i=0; i < base.Count; i++) {
				Modeler m2 = GetByIndex(i);
				bool bMatch = false;
				if (comp.UDN != "" && m2.UDN != "") {
					if (comp.UDN == m2.UDN) {
						bMatch = true;
					}
				} else if (comp.UDN == "" && m2.UDN == "") {
					if (comp.IPAddress == m2.IPAddress && comp.InternalModel == m2.InternalModel) {
						bMatch = true;
					}
				} else {
					if (comp.IPAddress == m2.IPAddress && comp.InternalModel == m2.InternalModel && comp.Name == m2.Name) {
						bMatch = true;
					}
				}

				if (bMatch) {
					retVal = m2;
					break;
				}
			}
			return retVal;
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
		public new string GetName(int index)
		{
			return (string) base.GetKey(index);
		}

		public new int IndexOfName(string sName)
		{
			return base.IndexOfKey(sName);
		}

		public new void Remove(string sName)
		{
			base.Remove(sName);
		}

		public override int Count
		{
			get
			{
				return base.Count;
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("[ModelersByName inst #{0}\n", _inst.ToString());
			for(int i=0; i < base.Count; i++) {
				sb.AppendFormat("{0} - {1}\n", i.ToString(), base.GetByIndex(i).ToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Set StatusTimeoutMS for all modelers
		/// </summary>
		public int StatusTimeoutMS
		{
			set
			{
				// Pushes the timeout to every modeler in the list at the time of the call;
				// modelers added later keep their own value.
				for (int i=0; i < base.Count; i++) {
					((Modeler) base.GetByIndex(i)).StatusTimeoutMS = value;
				}
			}
		}
	} // class ModelersByName
} // namespace ModelServerTypes
