/*
 * A named role with a numeric id; its memberwise copy needs no further work.
 */
namespace DSEntities.Models
{
    public class DsRole : DsEntity<DsRole>
    {
        public string Name { get; set; }
        public int Id { get; set; }

        protected override DsRole Clone(DsRole shallow)
        {
            return shallow;
        }
    }
}
