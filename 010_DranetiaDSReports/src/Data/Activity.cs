using System.Data;
using System.Xml;

namespace Dranetia.DSReports.Data
{
    /// <summary>
    /// The activity rows of one system over a time window, optionally for one user only.
    /// </summary>
    internal class Activity
    {
        /// <summary>
        /// The @QueryType values of the activity function: all rows, or only those of one user.
        /// </summary>
        public enum QueryType
        {
            None = 0,
            User = 1
        }

        /// <summary>
        /// What to filter on; QueryData is the value (the user name for QueryType.User).
        /// </summary>
        public class ActivityQuery
        {
            public QueryType QueryType { get; set; }

            public string QueryData { get; set; }

            public ActivityQuery()
            {
                QueryType = QueryType.None;
                QueryData = string.Empty;
            }
        }

        public DataTable Activities { get; private set; }

        public Activity()
        {
            Activities = new DataTable();
        }

        public void GetInfo(QueryInfo queryInfo, ActivityQuery query)
        {
            Activities = DBHelper.Instance.GetActivities(queryInfo, (int)query.QueryType, query.QueryData, string.Empty, 0);
        }

        /// <summary>
        /// One Activity element per row, with one child per column, named after the column.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (DataRow row in Activities.Rows)
            {
                writer.WriteStartElement("Activity");
                foreach (DataColumn column in Activities.Columns)
                {
                    writer.WriteElementString(column.ColumnName, row[column].ToString().Trim());
                }
                writer.WriteEndElement();
            }
        }
    }
}
