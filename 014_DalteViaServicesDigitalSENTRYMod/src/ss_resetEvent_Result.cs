/*
 * Carries one ss_resetEvent result: computer id, event id and Column1, all nullable.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ss_resetEvent_Result
    {
        public Nullable<int> ComputerId { get; set; }
        public Nullable<int> EventId { get; set; }
        public Nullable<int> Column1 { get; set; }
    }
}
