/*
 * Callbacks for a data transaction item list: current-index moves, list changes described by
 * ListChangedEventArgs, and client actions on an item.
 */
using System.ComponentModel;

namespace ObraNia.Sources
{
    public interface IDataTransactionItemHandler
    {
        void OnCurrentIndexChanged(DataTransactionItemCollection list, int currentIndex);
        void OnListChanged(DataTransactionItemCollection list, ListChangedEventArgs e);
        void HandleClientAction(DataTransactionItem action);
    }
}
