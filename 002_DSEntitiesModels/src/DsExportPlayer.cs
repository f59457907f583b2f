namespace DSEntities.Models
{
    /// <summary>
    /// Player bundled with an export. Its members are values and strings, so the shallow copy is
    /// enough.
    /// </summary>
    public class DsExportPlayer : DsEntity<DsExportPlayer>
    {
        public string Location { get; set; }

        public string Architecture { get; set; }

        // id of the exported video it belongs to
        public string Id { get; set; }

        public string OperatingSystem { get; set; }

        /// <summary>
        /// An int limits the size to about 2 GB.
        /// </summary>
        public int SizeInBytes { get; set; }

        // Version of the player
        public string Version { get; set; }

        protected override DsExportPlayer Clone(DsExportPlayer shallow)
        {
            return shallow;
        }
    }
}
