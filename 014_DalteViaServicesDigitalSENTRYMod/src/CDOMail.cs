/*
 * Plain name/value setting record with long and short names and a ConfigField flag.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class CDOMail
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }
        public bool ConfigField { get; set; }
        public string Value { get; set; }
    }
}
