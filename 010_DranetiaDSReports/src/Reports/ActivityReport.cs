/*
 * Activity report for one system over a time window. InitFromXml reads the window and an optional
 * user name. GetInfo queries activity, filtered by that user when one is given, and also gets the
 * users connected to the system. WriteOutXml writes both under an ActivityReport element for the
 * stylesheet. The report counts as configured only when both times have been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dranetia.DSReports.BasicTypes;
using Dranetia.DSReports.Data;

namespace Dranetia.DSReports.Reports
{
    /// <summary>
    /// Adds the time window, optional user filter and connected users to the settings shared
    /// through Report.
    /// </summary>
    class ActivityReport : Report
    {
        #region Properties

        public Activity ActivityReports { get; set; }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public string User { get; set; }

        /// <summary>
        /// Stays null until GetInfo runs.
        /// </summary>
        public IEnumerable<DSHelper.DSUser> ConnectedUsers { get; set; }

        #endregion

        #region Constructor

        public ActivityReport()
        {
            ActivityReports = new Activity();
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            ConnectedUsers = null;
            User = string.Empty;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// DateTime.MinValue is the unset marker, so a report whose start or end time was never
        /// read stays unconfigured, and GetInfo, WriteOutXml and Run do nothing.
        /// </summary>
        protected override bool IsConfigured
        {
            get
            {
                var ret = true;

                ret = ret && ActivityReports != null;

                ret = ret && StartTime != DateTime.MinValue;
                ret = ret && EndTime != DateTime.MinValue;

                return ret;
            }
        }

        protected override void InitFromXml(XmlNode element)
        {
            var options = XmlUtility.Instance.GetSingleElement(element, XmlUtility.Tag.Options);
            // Convert.ToDateTime returns DateTime.MinValue for null text, which keeps IsConfigured
            // false. Text that is not a date throws instead.
            StartTime = Convert.ToDateTime(XmlUtility.Instance.GetDescendantInnerText(options, XmlUtility.Tag.StartTime));
            EndTime = Convert.ToDateTime(XmlUtility.Instance.GetDescendantInnerText(options, XmlUtility.Tag.EndTime));

            var user = XmlUtility.Instance.GetDescendantInnerText(options, XmlUtility.Tag.Username);

            // Only a non-empty name replaces the default empty User, so without one the query is
            // not narrowed to a user.
            if (!string.IsNullOrEmpty(user))
                User = user;
        }

        public override void GetInfo()
        {
            if (!IsConfigured) return;

            var queryInfo = new QueryInfo()
            {
                DsSystem = System,
                StartTime = StartTime,
                EndTime = EndTime
            };

            var activityQuery = new Activity.ActivityQuery();

            // With a user set, the query asks for that user's activity; otherwise the
            // ActivityQuery defaults are used.
            if (!string.IsNullOrEmpty(User))
            {
                activityQuery.QueryType = Activity.QueryType.User;
                activityQuery.QueryData = User;
            }

            ActivityReports.GetInfo(queryInfo, activityQuery);

            var dsUsers = DSHelper.Instance.GetConnectedUsers(System);

            // Keeps only users with both an IP address and a name. Where is deferred, so the
            // filter runs when WriteOutXml enumerates the users.
            if (dsUsers.Count() > 0)
            {
                dsUsers = dsUsers.Where(user => string.IsNullOrEmpty(user.IPAddress) == false && string.IsNullOrEmpty(user.UserName) == false);
            }
            ConnectedUsers = dsUsers;
        }

        /// <summary>
        /// Writes the activity report to the intermediate XML file
        /// </summary>
        /// <param name="writer"></param>
        protected override void WriteOutXml(XmlWriter writer)
        {
            // The same check GetInfo uses, so ConnectedUsers has been filled whenever this method
            // goes on past the check.
            if (!IsConfigured) return;

            writer.WriteStartElement("ActivityReport");

            writer.WriteElementString("StartTime", StartTime.ToString());
            writer.WriteElementString("EndTime", EndTime.ToString());

            writer.WriteStartElement("ConnectedUsers");
            foreach (var user in ConnectedUsers)
            {
                writer.WriteStartElement("ConnectedUser");
                writer.WriteElementString("IPAddress", user.IPAddress);
                writer.WriteElementString("UserName", user.UserName);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("Activities");
            ActivityReports.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        protected override void ReadInXml(XmlReader reader)
        {
        }
        #endregion
    }
}
