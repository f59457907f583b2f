/*
 * One row holding a database version string and its description.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_DatabaseVersion_Result
    {
        public string VersionDescription { get; set; }
        public string DatabaseVersion { get; set; }
    }
}
