/*
 * One compression type row: a numeric id and its description.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class spGetCompressionTypes_Result
    {
        public int CompressionTypeId { get; set; }
        public string Description { get; set; }
    }
}
