/*
 * Receives data transaction items one at a time or in bulk, selects an item, or clears all items.
 */
namespace ObraNia.Sources
{
    public interface IDataTransactionItemDestination
    {
        void Add(DataTransactionItem item);
        void AddRange(DataTransactionItem[] items);
        void Select(DataTransactionItem item);
        void Clear();
    }
}
