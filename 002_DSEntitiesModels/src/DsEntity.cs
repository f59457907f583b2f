/*
 * Base for copyable entities; subclasses fix up nested members after a memberwise copy.
 */
namespace DSEntities.Models
{
    public abstract class DsEntity<T> where T : DsEntity<T>
    {
        public T Clone() => Clone((T)MemberwiseClone());
        protected abstract T Clone(T shallow);
    }
}
