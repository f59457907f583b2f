/*
 * Defines a numbered rule with hours to keep and a delete type, and links it to the camera rules
 * and video files that use it.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public class RecordRule
    {
        public RecordRule()
        {
            this.CameraRecordRules = new HashSet<CameraRecordRule>();
            this.VideoFiles = new HashSet<VideoFile>();
        }
    
        /// <summary>
        /// A byte, so rule numbers run from 0 to 255.
        /// </summary>
        public byte RuleNumber { get; set; }
        public int HoursToKeep { get; set; }
        public byte DeleteType { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual ICollection<CameraRecordRule> CameraRecordRules { get; set; }
        public virtual DM DM { get; set; }
        public virtual ICollection<VideoFile> VideoFiles { get; set; }
    }
}
