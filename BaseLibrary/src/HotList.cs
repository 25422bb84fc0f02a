using System;
using System.Collections;
using System.Collections.Generic;

namespace BaseLibrary
{
    /// <summary>
    /// <para> - list described by locality of reference </para>
    /// </summary>
    /// <typeparam name="T"> - item type</typeparam>
    public class HotList<T> : IEnumerable<T>
    {
        protected List<T> Items { get; set; }

        /// <summary>
        /// Reports 0 if Items was set to null by a subclass.
        /// </summary>
        public int Count { get { return Items?.Count ?? 0; } }

        public HotList()
        {
            Items = new List<T>();
        }
        /// <summary>
        /// <para> - get item by index </para>
        /// </summary>
        /// <param name="index"> - zero based index </param>
        public T this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }
        /// <summary>
        /// <para> - checks if index is valid for list </para>
        /// </summary>
        /// <param name="index"> - index to check </param>
        public bool IsValid(int index)
        {
            // A null list compares false, so every index is invalid.
            return (0 <= index) && (index < Items?.Count);
        }
        public struct SortingInfo
        {
            public T Data { get; set; }    // item of the list
            public uint Success { get; set; }
            public uint Access { get; set; }   // 32U = 0x00000000 - 0xFFFFFFFF

            public SortingInfo(T data)
            {
                Data = data;
                Access = Success = 0;
            }
            public SortingInfo(SortingInfo other, T data) : this(data)
            {
                Success = other.Success;
                Access = other.Access;
            }
        }
        /// <summary>
        /// <para> - add new item into the list (end) </para>
        /// </summary>
        /// <param name="item"> - item passed to the list </param>
        /// <returns> - returns added item </returns>
        public T Add(T item)
        {
            Items.Add(item);
            return item;
        }
        /// <summary>
        /// <para> - puts item on top of the list (index) </para>
        /// </summary>
        /// <param name="index"> - item to hot it </param>
        public void Hot(int index)
        {
            /* checks if index can be used */

            if (IsValid(index) && index != 0)
            {
                /* hot item on top */

                T item = Items[index];

                // Shifts items above the target down one place so relative order of the rest is
                // kept; e.g. [a,b,c] with Hot(2) gives [c,a,b].
                for (int i = index; 0 < i; i--)
                {
                    Items[i] = Items[i - 1];
                }
                Items[0] = item;
            }
        }
        /// <summary>
        /// <para> - puts item on top of the list (iterator) </para>
        /// </summary>
        /// <param name="iterator"> - item to hot it </param>
        public void Hot(Enumerator<T> iterator)
        {
            // Moves by the enumerator's position, which it does not update, so continued iteration
            // sees shifted items.
            Hot(iterator.Index);
        }
        public IEnumerator<T> GetEnumerator()
        {
            return new Enumerator<T>(this);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator<T>(this);
        }
        /// <summary>
        /// <para> - enumerator implementation </para>
        /// </summary>
        /// <typeparam name="T1"> - type content (item) </typeparam>
        public class Enumerator<T1> : IEnumerator<T1>
        {
            /// <summary>
            /// <para> - ctor </para>
            /// </summary>
            /// <param name="list"> - item as target </param>
            public Enumerator(HotList<T1> list)
            {
                m_List = list;
                m_Index = -1;
            }

            protected HotList<T1> m_List;
            protected int m_Index;

            /// <summary>
            /// <para> - returns current item </para>
            /// </summary>
            public T1 Current
            {
                get
                {
                    if (m_List == null)
                        throw new NullReferenceException();

                    // Only the upper bound is checked; before the first MoveNext the index is -1
                    // and the list indexer throws.
                    if (!(m_List.Count > m_Index))
                        throw new System.IndexOutOfRangeException();

                    return m_List[m_Index];
                }
            }
            object IEnumerator.Current
            {
                get
                {
                    if (m_List == null)
                        throw new NullReferenceException();

                    if (!(m_List.Count > m_Index))
                        throw new System.IndexOutOfRangeException();

                    return m_List[m_Index];
                }
            }
            /// <summary>
            /// <para> - clear content and reset enumerator </para>
            /// </summary>
            public void Dispose()
            {
                // After Dispose, MoveNext returns false and Current throws.
                m_List = null;
                m_Index = 0;
            }
            /// <summary>
            /// <para> - move to the successor </para>
            /// </summary>
            public bool MoveNext()
            {
                m_Index++;

                // Comparison with a null count is false, so a disposed enumerator stops.
                return m_Index < m_List?.Count;
            }
            /// <summary>
            /// <para> - move to the beginning </para>
            /// </summary>
            public void Reset()
            {
                m_Index = -1;
            }
            /// <summary>
            /// <para> - returns index of the current item </para>
            /// </summary>
            public int Index {

                get
                {
                    return m_Index;
                }
                set
                {
                    // Only positions inside the list are accepted; anything else throws.
                    if (m_List?.IsValid(value) ?? false)
                    {
                        m_Index = value;
                    }
                    else
                    {
                        throw new System.IndexOutOfRangeException();
                    }
                }
            }
            /// <summary>
            /// <para> - returns true if list was circulated, otherwise false </para>
            /// </summary>
            public bool End { get { return m_List?.Count <= m_Index; } }
        }
    }
}
