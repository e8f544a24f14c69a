using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Common.Shared
{
    /// <summary>
    /// A List&lt;T&gt; wrapper whose members all lock on SyncRoot. Monitor locks are reentrant, so
    /// the object-typed and range members can call the typed members while already holding the
    /// lock. Enumeration walks a copy made under the lock, so the list may change during a foreach.
    /// </summary>
    [SuppressMessage("ReSharper", "PossiblyImpureMethodCallOnReadonlyVariable")]
    [DataContract]
    public class ConcurrentList<T> : IReadOnlyConcurrentList<T>, IList<T>, IList
    {
        /// <summary>
        /// The list of objects to be concurrently handled.
        /// </summary>
        [DataMember]
        protected readonly List<T> list;

        /// <summary>
        /// An object to provide synchronization.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private object syncRoot;

        /// <summary>
        /// Internal instance initializator.
        /// </summary>
        /// <param name="createNewListInstance">True if a new list instance needs to be created, false if it will be provided by the caller code.</param>
        private ConcurrentList(bool createNewListInstance)
        {
            // When false, the calling constructor must assign list itself. The field is readonly,
            // so only a constructor can do so.
            if (createNewListInstance)
            {
                this.list = new List<T>();
            }

            // Each instance has its own lock object. SyncRoot exposes it so callers can hold it
            // across several calls.
            this.syncRoot = new object();
        }

        /// <summary>
        /// The data contract serializer runs no constructor, so the lock object is made here.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            this.syncRoot = new object();
        }

        /// <summary>
        /// Instantiate the ConcurrentList.
        /// </summary>
        public ConcurrentList()
            : this(true)
        {
        }

        /// <summary>
        /// Instantiate the ConcurrentList with an initial collection.
        /// </summary>
        /// <param name="collection">The initial collection.</param>
        /// <param name="nothrow">If collection is null then this property will be used to determine whether to throw an exception or not.</param>
        public ConcurrentList(IEnumerable<T> collection, bool nothrow = false)
            : this(false)
        {
            // Empty input is treated like null. Without nothrow, an empty collection also throws
            // ArgumentNullException.
            if (collection.IsNullOrEmpty())
            {
                if (nothrow)
                {
                    this.list = new List<T>();
                }
                else
                {
                    throw new ArgumentNullException("collection");
                }
            }
            else
            {
                // The items are copied, so later changes to the source collection do not reach
                // this list.
                this.list = new List<T>(collection);
            }
        }

        /// <summary>
        /// Determines the index of a specific item in the IEnumerable` {T}`.
        /// </summary>
        /// <param name="item">The item to locate in the IEnumerable` {T}`</param><filterpriority>1</filterpriority>
        /// <returns>
        /// A value 1 if the item is found in the IEnumerable` {T}`; otherwise, -1.
        /// </returns>
        public int IndexOf(T item)
        {
            lock (this.SyncRoot)
            {
                return this.list.IndexOf(item);
            }
        }

        /// <summary>
        /// Inserts an item to the IEnumerable` {T}` at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert into the IEnumerable` {T}`.</param>
        public void Insert(int index, T item)
        {
            lock (this.SyncRoot)
            {
                this.list.Insert(index, item);
            }
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            lock (this.SyncRoot)
            {
                this.list.RemoveAt(index);
            }
        }

        /// <summary>
        /// Gets or sets the  element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.
        /// </exception>
        /// <exception cref="T:System.NotSupportedException">
        /// The property is set and the <see cref="T:System.Collections.Generic.IList`1"/> is read-only.
        /// </exception>
        public T this[int index]
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return this.list[index];
                }
            }

            set
            {
                lock (this.SyncRoot)
                {
                    this.list[index] = value;
                }
            }
        }

        /// <summary>
        /// Refer to the base class.
        /// </summary>
        /// <param name="item">Refer to the base class.</param>
        public void Add(T item)
        {
            // Null items are logged and dropped, and Count does not change. For value types this
            // test is always false.
            if (item == null)
            {
                LoggerWrapper.Logger.Instance.Error("Should not be adding null items.");
                return;
            }

            lock (this.SyncRoot)
            {
                this.list.Add(item);
                // The virtual hook runs before the event, and both run inside the lock. Handlers
                // see the item already present, and no other thread can change the list until they
                // return.
                this.OnItemAdded(item);
                this.InvokeItemAdded(item);
            }
        }

        /// <summary>
        /// Clears all of the contents of the collection.
        /// </summary>
        public void Clear()
        {
            lock (this.SyncRoot)
            {
                this.list.Clear();
                // Clearing raises no ItemRemoved events. Only the OnListCleared hook runs.
                this.OnListCleared();
            }
        }

        /// <summary>
        /// Determines whether the  contains a specific value.
        /// </summary>
        /// <param name="item">The object  to locate in the System.Collections.IList.</param>
        /// <returns>
        /// true if the <see cref="T:System.Object"/> is found in the
        /// ; otherwise, false.
        /// </returns>
        public bool Contains(T item)
        {
            lock (this.SyncRoot)
            {
                return this.list.Contains(item);
            }
        }

        /// <summary>
        /// Copies the elements of the IEnumerable` 1 to an System.Array, starting at a particular System.Array
        /// index.
        /// </summary>
        /// <param name="array">T[]. The one-dimensional System.Array that is the destination of the elements copied from IEnumerable` 1.
        /// The System.Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (this.SyncRoot)
            {
                this.list.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Gets a value indicating if the collection is read-only.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Removes the first occurrence of a specific object from the System.Collections.Generic.ICollection`1.
        /// </summary>
        /// <returns>
        /// true if <paramref name="item"/> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"/> ; otherwise, false. This method also returns false if <paramref name="item"/> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"/> .
        /// </returns>
        /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"/> .</param>
        /// <exception cref="T:System.NotSupportedException"><see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.</exception>
        public bool Remove(T item)
        {
            // A null item returns false without taking the lock, and no hooks run.
            if (item == null)
            {
                LoggerWrapper.Logger.Instance.Error("Should not be removing null items.");
                return false;
            }

            lock (this.SyncRoot)
            {
                bool result = this.list.Remove(item);

                // Hooks and events fire only when an item was actually removed.
                if (result == true)
                {
                    this.OnItemRemoved(item);
                    this.InvokeItemRemoved(item);
                }

                return result;
            }
        }

        /// <summary>
        /// Adds an item to the System.Collections.IList.
        /// </summary>
        /// <returns>
        /// The position into which the new element was inserted, or -1 to indicate that the item was not inserted into the collection,
        /// </returns>
        /// <param name="value">The <see cref="T:System.Object"/> to add to the
        /// <see cref="T:System.Collections.Generic.ICollection`1"/> .</param>
        /// <exception cref="T:System.NotSupportedException">The
        /// <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.- or -The
        /// <see cref="T:System.Collections.Generic.ICollection`1"/> has a fixed size.</exception>
        public int Add(object value)
        {
            // Null fails the is-T test, so the object-typed members throw NotSupportedException
            // for null. Add(T) instead logs and ignores it.
            if ((value is T) == false)
            {
                throw new NotSupportedException(string.Format("The function can work only with objects of type {0}.", typeof(T).Name));
            }

            T item = (T)value;

            lock (this.SyncRoot)
            {
                // Both calls share one lock, so no other thread can shift positions in between.
                // IndexOf returns the first equal item, so with duplicates the result can be
                // earlier than the slot just filled.
                this.Add(item);
                return this.IndexOf(item);
            }
        }

        /// <summary>
        /// Determines whether the System.Collections.IList contains a specific value.
        /// </summary>
        /// <returns>
        /// true if the <see cref="T:System.Object"/> is found in the
        /// <see cref="T:System.Collections.Generic.ICollection`1"/> ; otherwise, false.
        /// </returns>
        /// <param name="value">The <see cref="T:System.Object"/> to locate in
        /// the <see cref="T:System.Collections.Generic.ICollection`1"/> .</param>
        public bool Contains(object value)
        {
            if ((value is T) == false)
            {
                throw new NotSupportedException(string.Format("The function can work only with objects of type {0}.", typeof(T).Name));
            }

            T item = (T)value;

            lock (this.SyncRoot)
            {
                return this.Contains(item);
            }
        }

        /// <summary>
        /// Determines the index of a specific item in the IEnumerable`{T}`.
        /// </summary>
        /// <param name="value">The item to locate in the IEnumerable`{T}`</param><filterpriority>1</filterpriority>
        /// <returns>
        /// A value 1 if the item is found in the IEnumerable`{T}`; otherwise, -1.
        /// </returns>
        public int IndexOf(object value)
        {
            if ((value is T) == false)
            {
                throw new NotSupportedException(string.Format("The function can work only with objects of type {0}.", typeof(T).Name));
            }

            T item = (T)value;

            lock (this.SyncRoot)
            {
                return this.IndexOf(item);
            }
        }

        /// <summary>
        /// Inserts an item to the IEnumerable`{T}` at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The object to insert into the IEnumerable` {T}`.</param>
        public void Insert(int index, object value)
        {
            if ((value is T) == false)
            {
                throw new NotSupportedException(string.Format("The function can work only with objects of type {0}.", typeof(T).Name));
            }

            T item = (T)value;

            lock (this.SyncRoot)
            {
                this.Insert(index, item);
            }
        }

        /// <summary>
        /// Gets a value indicating if the collection is of a fixed size.
        /// </summary>
        public bool IsFixedSize => false;

        /// <summary>
        /// Removes the first occurrence of a specific object from the System.Collections.IList.
        /// </summary>
        /// <param name="value">The object to remove from the
        /// <see cref="T:System.Collections.Generic.ICollection`1"/> .</param>
        /// <exception cref="T:System.NotSupportedException">The
        /// <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.- or -The
        /// <see cref="T:System.Collections.Generic.ICollection`1"/> has a fixed size.</exception>
        public void Remove(object value)
        {
            if ((value is T) == false)
            {
                throw new NotSupportedException(string.Format("The function can work only with objects of type {0}.", typeof(T).Name));
            }

            T item = (T)value;

            lock (this.SyncRoot)
            {
                this.Remove(item);
            }
        }

        /// <summary>
        /// Gets or sets the  element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.
        /// </exception>
        /// <exception cref="T:System.NotSupportedException">
        /// The property is set and the <see cref="T:System.Collections.Generic.IList`1"/> is read-only.
        /// </exception>
        object IList.this[int index]
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return this[index];
                }
            }

            set
            {
                if ((value is T) == false)
                {
                    throw new NotSupportedException(string.Format("The function can work only with objects of type {0}.", typeof(T).Name));
                }

                T item = (T)value;

                lock (this.SyncRoot)
                {
                    this[index] = item;
                }
            }
        }

        /// <summary>
        /// Copies the elements of the IEnumerable`1 to an Array, starting at a particular Array
        /// index.
        /// </summary>
        /// <param name="array">Array. The one-dimensional Array that is the destination of the elements copied from IEnumerable`1.
        /// The Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            // Goes through the non-generic ICollection.CopyTo of List<T>, which accepts a plain
            // Array of a compatible element type.
            lock (this.SyncRoot)
            {
                ((ICollection)this.list).CopyTo(array, index);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ConcurrentList{T}"/> is synchronized.
        /// </summary>
        /// <value><c>true</c> if it is synchronized; otherwise, <c>false</c>.</value>
        public bool IsSynchronized => true;

        /// <summary>
        /// An object to provide synchronization.
        /// </summary>
        public object SyncRoot => this.syncRoot;

        /// <summary>
        /// Gets the number of elements contained in the IEnumerable`{T}`.
        /// </summary>
        /// <returns>
        /// The number of elements contained in the IEnumerable`{T}`.
        /// </returns>
        public int Count
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return this.list.Count;
                }
            }
        }

        /// <summary>
        /// Enumerator that is based on a snapshot of the collection rather than the original.
        /// </summary>
        /// <returns>List all node children.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration goes through OfType<T>, which copies the list under the lock. For
            // reference types, OfType also skips null entries, such as those put in through Insert
            // or the indexer.
            return this.GetEnumerator<T>();
        }

        /// <summary>
        /// A non-generic IEnumerator pass-through method.
        /// </summary>
        /// <returns>IEnumerator of List's items</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (this.SyncRoot)
            {
                // Returns the snapshot enumerator. The lock covers only taking the copy.
                return this.GetEnumerator();
            }
        }

        /// <summary>
        /// Creates a new list of the specified type containing all the items of a given type.
        /// </summary>
        /// <typeparam name="TDest">The desired type.</typeparam>
        /// <returns>The new list of items that match the specified type.</returns>
        public IEnumerable<TDest> OfType<TDest>() where TDest : T
        {
            lock (this.SyncRoot)
            {
                // ToList forces the filter to run while the lock is held. The lazy query on its
                // own would read the list after the lock is released.
                return this.list.OfType<TDest>().ToList();
            }
        }

        /// <summary>
        /// Enumerator that is based on a snapshot of the collection rather than the original.
        /// </summary>
        /// <returns>List all node children.</returns>
        public IEnumerator<TDest> GetEnumerator<TDest>() where TDest : T
        {
            lock (this.SyncRoot)
            {
                return this.OfType<TDest>().GetEnumerator();
            }
        }

        /// <summary>
        /// Adds the objects of the collection to the end of the ConcurrentList.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the IEnumerable`1. The collection itself
        /// cannot be null, but it can contain elements that are null, if type <see cref="TValue"/> is a reference type.</param>
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection", "Value cannot be null.");
            }

            lock (this.SyncRoot)
            {
                foreach (T item in collection)
                {
                    // Each item goes through Add(T), so nulls are skipped and ItemAdded fires once
                    // per item. Holding the lock for the whole loop keeps the new items contiguous
                    // at the end.
                    this.Add(item);
                }
            }
        }

        /// <summary>
        /// Inserts the elements of a collection into the IEnumerable at the specified index.
        /// </summary>
        /// <param name="index">Index to start inserting at. (Index is 0 based)</param>
        /// <param name="collection">The collection whose elements should be inserted into the IEnumerable`1.  The collection itself
        /// cannot be null, but it can contain elements that are null, if type <see cref="TValue"/> is a reference type.</param>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection", "Value cannot be null.");
            }

            if (index < 0 || index > this.Count)
            {
                throw new ArgumentOutOfRangeException("index", "Index must be within the bounds of the collection.");
            }

            // Unlike AddRange, items go straight into the inner list. No hooks or ItemAdded events
            // fire, and nulls are kept.
            lock (this.SyncRoot)
            {
                var i = index;
                foreach (T item in collection)
                {
                    this.list.Insert(i++, item);
                }
            }
        }

        /// <summary>
        /// Removes a range of elements from the IEnumerable`1.
        /// </summary>
        /// <param name="index">Starting index for removal. (Index is 0 based)</param>
        /// <param name="count">Number of elements to remove.</param>
        public void RemoveRange(int index, int count)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Index must be within the bounds of the collection.");
            }

            if (count < 1)
            {
                throw new ArgumentOutOfRangeException("count", "Index must be within the bounds of the collection.");
            }

            if (index + count > this.Count)
            {
                throw new ArgumentException("Offset and length were out of bounds for the array or count is greater than the number of elements from index to the end of the source collection.");
            }

            lock (this.SyncRoot)
            {
                // Removes from the highest index down so the positions still to be removed do not
                // shift. For example, index 2 with count 3 removes positions 4, 3, 2. No
                // ItemRemoved events fire.
                for (var i = count - 1; i >= 0; i--)
                {
                    this.list.RemoveAt(index + i);
                }
            }
        }

        /// <summary>
        /// Gets a range of items in the IEnumerable`1.
        /// </summary>
        /// <param name="index">Starting index. (Index is 0 based)</param>
        /// <param name="count">Number of items to get.</param>
        /// <returns>IEnumerable`1 of items.</returns>
        public ConcurrentList<T> GetRange(int index, int count)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Index must be within the bounds of the collection.");
            }

            if (count < 1)
            {
                throw new ArgumentOutOfRangeException("count", "Index must be within the bounds of the collection.");
            }

            if (index + count > this.Count)
            {
                throw new ArgumentException("Offset and length were out of bounds for the array or count is greater than the number of elements from index to the end of the source collection.");
            }

            lock (this.SyncRoot)
            {
                var result = new ConcurrentList<T>();
                for (var i = 0; i < count; i++)
                {
                    // The result is a separate list. Items are copied through Add, so ItemAdded
                    // fires on the new list, not on this one.
                    result.Add(this[index + i]);
                }


                return result;
            }
        }

        /// <summary>
        /// Performs the specified action on each element of the IEnumerable`1.
        /// </summary>
        /// <param name="action">Action to be performed on each item.</param>
        public void ForEach(Action<T> action)
        {
            lock (this.SyncRoot)
            {
                // The action runs inside the lock. List<T>.ForEach throws
                // InvalidOperationException if the action modifies this list.
                this.list.ForEach(action);
            }
        }

        public event ItemAddedEventHandler<T> ItemAdded;

        public event ItemRemovedEventHandler<T> ItemRemoved;

        /// <summary>
        /// Override points for derived lists. They run inside the lock, before the matching public
        /// event.
        /// </summary>
        protected virtual void OnItemAdded(T item)
        {
        }

        protected virtual void OnItemRemoved(T item)
        {
        }

        protected virtual void OnListCleared()
        {
        }

        private void InvokeItemAdded(T item)
        {
            // Handlers run synchronously on the calling thread while SyncRoot is held.
            if (this.ItemAdded != null)
            {
                this.ItemAdded.Invoke(item);
            }
        }

        private void InvokeItemRemoved(T item)
        {
            if (this.ItemRemoved != null)
            {
                this.ItemRemoved.Invoke(item);
            }
        }
    }
}
