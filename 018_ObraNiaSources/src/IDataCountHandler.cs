/*
 * Callbacks that add, remove, or update a count for a stream's render info.
 */
namespace ObraNia.Sources
{
    public interface IDataCountHandler
    {
        void Add(IStreamRenderInfo renderInfo);
        void Remove(IStreamRenderInfo renderInfo);
        void Update(IStreamRenderInfo renderInfo, int count);
    }
}
