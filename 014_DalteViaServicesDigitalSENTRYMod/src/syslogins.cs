/*
 * Holds login data: a binary sid, creation, update and access dates, usage limits, names, a
 * password string, a language, and a set of nullable int role and access flags.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class syslogins
    {
        /// <summary>
        /// The byte array is stored by reference, so changing its contents after assignment changes
        /// what this object holds.
        /// </summary>
        public byte[] sid { get; set; }
        public Nullable<short> status { get; set; }
        /// <summary>
        /// These three DateTime fields are not nullable and read as DateTime.MinValue when never
        /// set.
        /// </summary>
        public System.DateTime createdate { get; set; }
        public System.DateTime updatedate { get; set; }
        public System.DateTime accdate { get; set; }
        public Nullable<int> totcpu { get; set; }
        public Nullable<int> totio { get; set; }
        public Nullable<int> spacelimit { get; set; }
        public Nullable<int> timelimit { get; set; }
        public Nullable<int> resultlimit { get; set; }
        public string name { get; set; }
        public string dbname { get; set; }
        public string password { get; set; }
        public string language { get; set; }
        /// <summary>
        /// These flags are nullable ints, not bools, so null has to be handled apart from zero.
        /// </summary>
        public Nullable<int> denylogin { get; set; }
        public Nullable<int> hasaccess { get; set; }
        public Nullable<int> isntname { get; set; }
        public Nullable<int> isntgroup { get; set; }
        public Nullable<int> isntuser { get; set; }
        public Nullable<int> sysadmin { get; set; }
        public Nullable<int> securityadmin { get; set; }
        public Nullable<int> serveradmin { get; set; }
        public Nullable<int> setupadmin { get; set; }
        public Nullable<int> processadmin { get; set; }
        public Nullable<int> diskadmin { get; set; }
        public Nullable<int> dbcreator { get; set; }
        public Nullable<int> bulkadmin { get; set; }
        public string loginname { get; set; }
    }
}
