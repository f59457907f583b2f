/*
 * Plain data holder with three settable string properties and no behavior.
 */
namespace Syraro.Tasks.SystemSnapshot
{
    public class SnapshotSection
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ImagePath { get; set; }
    }
}
