using System;
using System.Collections.Generic;
using System.Linq;

namespace NeoApiHelper.Tools
{
	/// <summary>
	/// A base class that defines methods for comparing, copying, and so on.
	/// </summary>
	/// <remarks>
	/// Instead of using equals or not equals, which uses the default check on the object address, these methods
	/// let two sets holding identical data be treated as functionally the same set.
	/// 
	/// <para>Derived sets override InternalIsSame and InternalCopyFrom to compare and copy their own properties.</para>
	/// 
	/// <para>Collections contained within a set have extended versions of the compare and copy methods to aid people
	/// trying to do the same on a collection level.</para>
	/// </remarks>
	[Serializable]
	public abstract class BasePropertySet : System.ComponentModel.INotifyPropertyChanged
	{
		#region abstract
		/// <summary>
		/// Each derived set returns a new, empty instance of its own type; GetCopy relies on this
		/// to copy without knowing the concrete type.
		/// </summary>
		protected abstract BasePropertySet CreateDataSetInstance();
		#endregion

		#region ctor
		/// <summary>
		/// Prevent external construction, independently of the smart class creation.
		/// </summary>
		protected BasePropertySet()
		{
		}

		/// <summary>
		/// Allows the abstract pattern construction, and yet remains externally accessible.
		/// </summary>
		/// <returns>A copy of this object.</returns>
		public BasePropertySet GetCopy()
		{
			// Build an instance of the same concrete type first, then fill it, so the copy keeps
			// the derived type.
			BasePropertySet set = CreateDataSetInstance();
			set.CopyFrom(this);
			return set;
		}
		#endregion

		#region NotifyPropertyChanged
		/// <summary>
		/// Use [field:NonSerialzed] for this event. Don't need to be able to persist the event delegates, since the host application should rebind the events
		/// on serialization.
		/// </summary>
		[field: NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Derived setters call this with the property name so bound listeners can refresh.
		/// </summary>
		protected virtual void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region CompareSet
		/// <summary>
		/// This only checks that both objects have the same runtime type, not their data. A null
		/// source throws when GetType is called.
		/// </summary>
		public virtual bool IsSameSet(BasePropertySet source)
		{
			return this.GetType() == source.GetType();
		}

		/// <summary>
		/// A null source throws instead of counting as "different", so callers must check for null
		/// first.
		/// </summary>
		public bool IsSame(BasePropertySet source)
		{
			if (source == null) throw new System.ArgumentNullException("source");
			else return InternalIsSame(source);
		}

		public bool IsDifferent(BasePropertySet source)
		{
			return !IsSame(source);
		}

		/// <summary>
		/// Returns true only when a copy was made, so callers can tell whether anything changed.
		/// </summary>
		public bool CopyFromIfDifferent(BasePropertySet source)
		{
			bool result = false;
			if (IsDifferent(source)) {
				CopyFrom(source);
				result = true;
			}
			return result;
		}

		public void CopyFrom(BasePropertySet source)
		{
			if (source == null) throw new System.ArgumentNullException("source");
			else InternalCopyFrom(source);
		}

		/// <summary>
		/// Overrides should call this base first so that copying an object onto itself is rejected
		/// before any field is overwritten.
		/// </summary>
		protected virtual void InternalCopyFrom(BasePropertySet source)
		{
			if (source == this) throw new System.ArgumentException("Cannot copy from self", "source");
		}

		/// <summary>
		/// The base has no data of its own, so it reports a match. Each override adds its own
		/// property checks.
		/// </summary>
		protected virtual bool InternalIsSame(BasePropertySet source)
		{
			return true;
		}
		#endregion

		#region various sequence checks

		/// <summary>
		/// Order matters: items are compared by position, so the same items in a different order
		/// count as different. ElementAt on a plain enumerable rescans from the start, so large
		/// non-list sequences cost quadratic time.
		/// </summary>
		public bool IsCollectionSame<T>(IEnumerable<T> list1, IEnumerable<T> list2) where T : BasePropertySet
		{
			bool isMatch = list1.Count() == list2.Count();
			if (isMatch) {
				for (int ii = 0; ii < list1.Count(); ii++) {
					if (list1.ElementAt(ii).IsDifferent(list2.ElementAt(ii))) {
						isMatch = false;
						break;
					}
				}
			}
			return isMatch;
		}

		public bool IsCollectionDifferent<T>(IEnumerable<T> list1, IEnumerable<T> list2) where T : BasePropertySet
		{
			return !IsCollectionSame(list1, list2);
		}

		public bool IsCollectionSame(IEnumerable<string> list1, IEnumerable<string> list2)
		{
			bool isMatch = list1.Count() == list2.Count();
			if (isMatch) {
				for (int ii = 0; ii < list1.Count(); ii++) {
					// Case-sensitive: "Abc" and "abc" differ.
					if (list1.ElementAt(ii).IsDifferent(list2.ElementAt(ii), false)) {
						isMatch = false;
						break;
					}
				}
			}
			return isMatch;
		}

		public bool IsCollectionDifferent(IEnumerable<string> list1, IEnumerable<string> list2)
		{
			return !IsCollectionSame(list1, list2);
		}

		public bool IsValueCollectionSame<T>(IEnumerable<T> list1, IEnumerable<T> list2)
			where T : struct
		{
			bool isMatch = list1.Count() == list2.Count();
			if (isMatch) {
				for (int ii = 0; ii < list1.Count(); ii++) {
					if (!list1.ElementAt(ii).Equals(list2.ElementAt(ii))) {
						isMatch = false;
						break;
					}
				}
			}
			return isMatch;
		}

		public bool IsValueCollectionDifferent<T>(IEnumerable<T> list1, IEnumerable<T> list2)
			where T : struct
		{
			return !IsValueCollectionSame(list1, list2);
		}

		/// <summary>
		/// Order does not matter here. The counts must match and every key in set1 must exist in
		/// set2 with an equal value.
		/// </summary>
		public bool IsDictionarySame<K, V>(Dictionary<K, V> set1, Dictionary<K, V> set2) where V : BasePropertySet
		{
			bool isMatch = set1.Count == set2.Count;
			if (isMatch) {
				foreach (K key in set1.Keys) {
					if (!set2.ContainsKey(key) || set1[key].IsDifferent(set2[key])) {
						isMatch = false;
						break;
					}
				}
			}
			return isMatch;
		}

		public bool IsDictionaryDifferent<K, V>(Dictionary<K, V> set1, Dictionary<K, V> set2) where V : BasePropertySet
		{
			return !IsDictionarySame(set1, set2);
		}
		#endregion

		#region various sequence copy

		/// <summary>
		/// Each item is deep-copied through GetCopy, so the destination shares no set instances
		/// with the source. Any items already in the destination are discarded.
		/// </summary>
		public void CopyCollection<T>(IList<T> source, IList<T> destination) where T : BasePropertySet
		{
			destination.Clear();
			foreach (T setItem in source) {
				destination.Add(setItem.GetCopy() as T);
			}
		}

		/// <summary>
		/// Strings are immutable, so copying the references is enough.
		/// </summary>
		public void CopyCollection(IList<string> source, IList<string> destination)
		{
			destination.Clear();
			foreach (string setItem in source) {
				destination.Add(setItem);
			}
		}

		public void CopyValueCollection<T>(IList<T> source, IList<T> destination)
		{
			destination.Clear();
			foreach (T setItem in source) {
				destination.Add(setItem);
			}
		}

		public void CopyDictionaryFrom<K, V>(Dictionary<K, V> source, Dictionary<K, V> destination) where V : BasePropertySet
		{
			destination.Clear();
			foreach (KeyValuePair<K, V> kvp in source) {
				destination.Add(kvp.Key, (kvp.Value.GetCopy() as V));
			}
		}

		/// <summary>
		/// Two null arrays, or one null array, count as not the same.
		/// </summary>
		public bool IsArraySame(byte[] array1, byte[] array2)
		{
			bool result = false;
			if (array1 != null && array2 != null) {
				if (array1 == array2) {
					result = true;
				}
				else if (array1.Length == array2.Length) {
					result = true;
					for (int ii = 0; ii < array1.Length; ii++) {
						if (array1[ii] != array2[ii]) {
							result = false;
							break;
						}
					}
				}
			}
			return result;
		}

		public bool IsArrayDifferent(byte[] array1, byte[] array2)
		{
			return !IsArraySame(array1, array2);
		}

		/// <summary>
		/// A null source gives null, and an empty source gives a new empty array.
		/// </summary>
		public byte[] CopyArray(byte[] source)
		{
			byte[] destination = null;
			if (source != null) {
				destination = new byte[source.Length];
				for (int ii = 0; ii < source.Length; ii++) {
					destination[ii] = source[ii];
				}
			}
			return destination;
		}

		#endregion
	}
}
