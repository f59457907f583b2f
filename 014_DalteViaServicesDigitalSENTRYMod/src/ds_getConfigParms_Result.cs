/*
 * Row shape for a configuration query: one SubKey with its string Value.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class ds_getConfigParms_Result
    {
        public string SubKey { get; set; }
        public string Value { get; set; }
    }
}
