/*
 * A filtered collection of the systems to diagnose, backed by a list. The public Add admits only
 * systems that are disconnected, of type DataVault or Supervisor, and not already present; all
 * other items are ignored without error. The constructor sends each input system through that Add.
 * Every other ICollection member passes straight to the list, so insertion order is kept and
 * Remove and Clear bypass the filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Integral.Common.Persistence;
using ObraNia.Sources;

namespace Syraro.ConnectionMgmt.Tasks.Diagnostics
{
    public class SystemsToDiagnose : ICollection<IIntegralSystem>
    {
        #region Variables
        private List<IIntegralSystem> _systemsToDiagnose = new List<IIntegralSystem>();
        #endregion

        #region Constructor
        public SystemsToDiagnose() { }

        public SystemsToDiagnose(IEnumerable<IIntegralSystem> toDiagnose)
        {
            Add(toDiagnose);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A null or empty input adds nothing. Otherwise each element goes through the filtering
        /// Add. For example, an input of a connected DataVault plus the same disconnected
        /// Supervisor twice leaves one entry.
        /// </summary>
        private void Add(IEnumerable<IIntegralSystem> toDiagnose)
        {
            if (toDiagnose != null && toDiagnose.Count() > 0)
                (from system in toDiagnose
                 select system).ToList<IIntegralSystem>().ForEach(system => Add(system));
        }
        #endregion

        #region ICollection<IIntegralSystem> Members

        /// <summary>
        /// The three tests run in order, and each applies only if the earlier ones passed.
        /// Duplicates are found with List.Contains, which uses the items' Equals.
        /// </summary>
        public void Add(IIntegralSystem item)
        {
            bool add = true;
            add = add && !item.IsConnected;
            add = add && (item.SystemType == SystemType.DataVault || item.SystemType == SystemType.Supervisor);
            add = add && !Contains(item);
            if (add)            
                _systemsToDiagnose.Add(item);            
        }

        public void Clear()
        {
            _systemsToDiagnose.Clear();
        }

        public bool Contains(IIntegralSystem item)
        {
            return _systemsToDiagnose.Contains(item);
        }

        public void CopyTo(IIntegralSystem[] array, int arrayIndex)
        {
            _systemsToDiagnose.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _systemsToDiagnose.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// This returns false when the item is not present, and it applies no filter.
        /// </summary>
        public bool Remove(IIntegralSystem item)
        {
            return _systemsToDiagnose.Remove(item);
        }
        #endregion

        #region IEnumerable<IIntegralSystem> Members

        public IEnumerator<IIntegralSystem> GetEnumerator()
        {
            return _systemsToDiagnose.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _systemsToDiagnose.GetEnumerator();
        }
        #endregion
    }
}
