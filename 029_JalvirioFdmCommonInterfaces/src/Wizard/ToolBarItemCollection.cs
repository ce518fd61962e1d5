using System;
using System.Collections;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
    /// <summary>
    /// A collection of toolbar items.
    /// </summary>
    public class ToolBarItemCollection : IToolBarItemCollection
    {
        private readonly List<IToolbarItem> m_toolBarItems = new List<IToolbarItem>();

        #region Implementation of ICollection<IToolbarItem>

        public int Count { get { return m_toolBarItems.Count; } }
        
        public bool IsReadOnly { get { return false; } }

        #endregion

        #region Implementation of IEnumerable<IToolbarItem>

        public IEnumerator<IToolbarItem> GetEnumerator()
        {
            foreach(IToolbarItem item in m_toolBarItems)
            {
                yield return item;
            }
        }

        #endregion

        #region Implementation of IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Implementation of ICollection<ToolBarItemInfo>

        public void Add(IToolbarItem item)
        {
            m_toolBarItems.Add(item);
        }

        public void AddRange(IToolbarItem[] collection)
        {
            m_toolBarItems.AddRange(collection);
        }

        public void Clear()
        {
            m_toolBarItems.Clear();
        }

        public bool Contains(IToolbarItem item)
        {
            return m_toolBarItems.Contains(item);
        }

        public void CopyTo(IToolbarItem[] array, int arrayIndex)
        {
            m_toolBarItems.CopyTo(array, arrayIndex);
        }

        public bool Remove(IToolbarItem item)
        {
            return m_toolBarItems.Remove(item);
        }

        public IToolbarItem[] ToArray()
        {
            return m_toolBarItems.ToArray();
        }

        #endregion

        #region Implementation of IList<ToolbarItem>

        public int IndexOf(IToolbarItem item)
        {
            return m_toolBarItems.IndexOf(item);
        }

        public void Insert(int index, IToolbarItem item)
        {
            m_toolBarItems.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            m_toolBarItems.RemoveAt(index);
        }

        #endregion

        #region Implementation of IList<ToolBarItem>

        public IToolbarItem this[int index] 
        {
            get { return m_toolBarItems[index]; }
            set { m_toolBarItems[index] = value; }
        }
        #endregion

        /// <summary>
        /// Gets the toolbar item with the specified text.
        /// That is TooltipText is used for seaching for the toolbar item.
        /// The first match found will be the returned value.
        /// Null is returned if no toolbar item with the specified text
        /// is found.
        /// </summary>
        /// <param name="text">The text to search for</param>
        /// <returns>The toolbar item matching the specified text if found; otherwise null</returns>
        public ToolBarButtonInfo GetItemByName(String text)
        {
            foreach (IToolbarItem toolbarItem in m_toolBarItems)
            {
                var toolBarButtonInfo = toolbarItem as ToolBarButtonInfo;

                if (toolBarButtonInfo != null)
                {
                    if (toolBarButtonInfo.TooltipText == text)
                    {
                        return toolBarButtonInfo;
                    }
                }
            }

            return null;
        }
    }
}
