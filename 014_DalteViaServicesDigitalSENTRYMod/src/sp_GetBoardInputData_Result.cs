/*
 * One input on a board: an optional board number, the input number, whether the input is disabled,
 * whether the board is active, and the camera type.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_GetBoardInputData_Result
    {
        public Nullable<int> BoardNumber { get; set; }
        public short InputNumber { get; set; }
        public bool InputDisabled { get; set; }
        public bool BoardActive { get; set; }
        public string CameraType { get; set; }
    }
}
