/*
 * Row shape for an event detail query: zone name and type, event time as text, display window,
 * event type, clearance time and up to sixteen camera display text columns.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class ds_getEventDetail_Result
    {
        public string ZoneName { get; set; }
        public Nullable<System.DateTime> EndDisplayTime { get; set; }
        public Nullable<System.DateTime> StartDisplayTime { get; set; }
        public string ZoneType { get; set; }
        public string EventTime { get; set; }
        /// <summary>
        /// Sixteen fixed columns rather than a list, so code that walks them must name each one,
        /// and any of them may hold null.
        /// </summary>
        public string CameraDisplayText1 { get; set; }
        public string CameraDisplayText2 { get; set; }
        public string CameraDisplayText3 { get; set; }
        public string CameraDisplayText4 { get; set; }
        public string CameraDisplayText5 { get; set; }
        public string CameraDisplayText6 { get; set; }
        public string CameraDisplayText7 { get; set; }
        public string CameraDisplayText8 { get; set; }
        public string CameraDisplayText9 { get; set; }
        public string CameraDisplayText10 { get; set; }
        public string CameraDisplayText11 { get; set; }
        public string CameraDisplayText12 { get; set; }
        public string CameraDisplayText13 { get; set; }
        public string CameraDisplayText14 { get; set; }
        public string CameraDisplayText15 { get; set; }
        public string CameraDisplayText16 { get; set; }
        /// <summary>
        /// Non-nullable int, so every row carries a value here.
        /// </summary>
        public int Audible { get; set; }
        public string EventType { get; set; }
        public Nullable<System.DateTime> EventCleared { get; set; }
    }
}
