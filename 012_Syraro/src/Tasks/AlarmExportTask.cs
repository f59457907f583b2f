/*
 * Exports the alarms shown on the selected alarm tab to an HTML report at the configured export
 * path. CanExecute enables the task only for an alarm output with a non-empty path and stores the
 * output manager in _outputMgr, which OnExecute then reads, so CanExecute must run before
 * OnExecute. OnExecute converts the tab's alarms into flat AlarmItem records of strings, sorts
 * them newest first, renders them as one HTML page with a colour key and writes it, choosing a
 * numbered file name when the path already exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.IO;
using System.Net;
using ObraNia.Context;
using ObraNia.Sources;
using Integral.Common.Persistence;
using Syraro.Alarms.Searcher;

namespace Syraro.Tasks
{
    internal class AlarmExportTask : ApplicationTaskBase
    {
        /// <summary>
        /// Shared between CanExecute and OnExecute: it is set when an output context exists and the
        /// export path is set, and reset to null otherwise; null makes OnExecute do nothing.
        /// </summary>
        private IOutputManager _outputMgr = null;

        public AlarmExportTask()
        {
            this.Name = Properties.Resources.AlarmExport_Name;
            this.Description = Properties.Resources.AlarmExport_Desc;
            this.Category = Properties.Resources.Category_AlarmPage;
            this.Image = App.CreateImageSource("AlarmExport_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager contextMgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            bool enabled = false;

            // An empty export path disables the task before any output is examined and clears the
            // cached output manager, so a later OnExecute exits at once.
            if (contextMgr == null || string.IsNullOrEmpty(LocalCache.Instance.ExportInfo.AlarmExportPath))
            {
                _outputMgr = null;
                return enabled;
            }

            _outputMgr = ApplicationTaskHelpers.GetOutputManager(null, contextMgr);
            // Only the two alarm output types enable the task; any other selected output leaves it
            // disabled.
            if (_outputMgr != null)
            {
                //Check if this is an alarm tab
                if (_outputMgr.SelectedOutput is AlarmOutputContent || _outputMgr.SelectedOutput is AlarmSearchResults)
                    enabled = true;
            }

            return enabled;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            // Null when the last CanExecute failed or CanExecute has not run.
            if (_outputMgr == null)
                return;

            // Generate the list of selected items
            List<AlarmItem> items = GenerateAlarmList(_outputMgr.SelectedOutput);

            // An empty list writes no file, so no empty report is created.
            if (items.Count > 0)
            {
                GenerateAlarmsHtml(items);
            }
        }

        /// <summary>
        /// Builds the records from either alarm output type; any other content yields an empty
        /// list.
        /// </summary>
        private List<AlarmItem> GenerateAlarmList(IOutputContent outputContent)
        {
            List<AlarmItem> itemList = new List<AlarmItem>();
            
            if (outputContent is AlarmSearchResults)
            {
                AlarmSearchResults alarmSearchOutput = outputContent as AlarmSearchResults;
                // Search results carry acknowledge data, so all eight fields are filled; times are
                // AlmDateTime values turned into text by ToString in the current culture.
                foreach (AlarmBase alarm in alarmSearchOutput.AlarmList)
                {
                    AlarmItem item = new AlarmItem();
                    item.AcknowledgeComment = alarm.AcknowledgeComment;
                    item.AcknowledgeTime = alarm.AcknowledgeTime.AlmDateTime.ToString();
                    item.AcknowledgeUser = alarm.AcknowledgeUser;
                    item.AlarmType = alarm.Name;
                    item.Description = alarm.Description;
                    item.EndTime = alarm.EndTime.AlmDateTime.ToString();
                    item.StartTime = alarm.StartTime.AlmDateTime.ToString();
                    item.System = alarm.AlarmSystem.Name;                    
                    itemList.Add(item);
                }
            }
            else if (outputContent is AlarmOutputContent)
            {
                AlarmOutputContent alarmOutput = outputContent as AlarmOutputContent;
                // Items of the alarm list control carry no acknowledge data, so those fields stay
                // empty and the report omits the acknowledge block for them.
                foreach (AlarmListItem alarmListItem in alarmOutput.PART_AlarmList.Items)
                {
                    AlarmItem item = new AlarmItem();
                    // EventType "0" or "1" shows the alarm's name as its type; any other EventType
                    // text is itself used as the type, which FindClassName later maps to a colour.
                    if (alarmListItem.EventType == "0" || alarmListItem.EventType == "1")
                        item.AlarmType = alarmListItem.AlarmName;
                    else
                        item.AlarmType = alarmListItem.EventType;
                    item.Description = alarmListItem.Description;
                    item.EndTime = alarmListItem.DisplayEndTime.ToString();
                    item.StartTime = alarmListItem.DisplayStartTime.ToString();
                    item.System = alarmListItem.Source.Name;
                    itemList.Add(item);
                }
            }

            // Sorting parses StartTime back with Convert.ToDateTime, so the strings written above
            // must be readable in the same culture; the comparer puts the latest start time first.
            if (itemList.Count > 0)
                itemList.Sort(new AlarmItem.AlarmComparer());

            return itemList;
        }

        /// <summary>
        /// Writes a fixed page: a style sheet with one class per alarm type and two row shades, a
        /// header with the creation time, a key of colour swatches, then one block per item in list
        /// order, and passes the text to SaveHtmlFile.
        /// </summary>
        private void GenerateAlarmsHtml(List<AlarmItem> items)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<!doctype html>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("<title>Alarm Export</title>");
            sb.AppendLine("<style type=\"text/css\">");
            sb.AppendLine("span { margin-right: 5px; }");
            sb.AppendLine("#container { width: 900px; margin-left: auto; margin-right: auto; }");
            sb.AppendLine("#key { position: fixed; float: left; background-color: lightblue; padding: 5px; margin-bottom: 20px; }");
            sb.AppendLine("#data { float: right; width: 780px; }");
            sb.AppendLine(".spacer { margin-bottom: 10px; }");
            sb.AppendLine(".alarm-item:hover { background-color: lightyellow; }");
            // These two row shades alternate through the index in the item loop.
            sb.AppendLine(".alarm-item-1 { background-color: lightblue; }");
            sb.AppendLine(".alarm-item-2 { background-color: #99CCFF; }");

            sb.AppendLine(".hard { background-color: #99CCFF; }");
            sb.AppendLine(".trigger { background-color: #CCCCFF; }");
            sb.AppendLine(".motion { background-color: #99FFCC; }");
            sb.AppendLine(".video-loss { background-color: #FF99FF; }");
            sb.AppendLine(".serial { background-color: #9999FF; }");
            sb.AppendLine(".soft { background-color: #CCFFFF; }");
            sb.AppendLine(".manual { background-color: #CCFF99; }");
            sb.AppendLine(".information { background-color: #FFFF99; }");
            sb.AppendLine(".warning { background-color: #FFCC99; }");
            sb.AppendLine(".critical { background-color: #FF9999; }");
            sb.AppendLine(".zone { background-color: #FFCCFF; }");
            sb.AppendLine("</style>");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");

            sb.AppendLine("<div style=\"text-align: center;\">");
            sb.AppendLine("<div style=\"font-size: 32px\">DS Alarm Export Report</div>");
            // DateTime.Now is local time, which the "(Local)" label states.
            sb.AppendLine(string.Format("<div>Created: {0} (Local)</div>", DateTime.Now));
            sb.AppendLine("</div>");
            sb.AppendLine("<hr>");
            sb.AppendLine("<div id=\"container\">");
            sb.AppendLine("<div id=\"key\">");
            sb.AppendLine("<span class=\"critical\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Critical");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"warning\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Warning");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"information\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Information");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"zone\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Zone");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"video-loss\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Video Loss");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"motion\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Motion");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"trigger\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Trigger");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"manual\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Manual");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"soft\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Soft");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"serial\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Serial");
            sb.AppendLine("<br />");
            sb.AppendLine("<span class=\"hard\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>Hard");
            sb.AppendLine("<br />");
            sb.AppendLine("</div>");

            sb.AppendLine("<div id=\"data\">");

            // Generate the data items
            uint index = 0;
            string alarmItemClassName;
            foreach (AlarmItem alarm in items)
            {
                // The index is raised before use, so the first item has index 1 and gets
                // "alarm-item-2", the second gets "alarm-item-1", and so on.
                index = index + 1;
                alarmItemClassName = ((index % 2) == 0) ? "alarm-item-1" : "alarm-item-2";
                
                sb.AppendLine(string.Format("<div class=\"alarm-item {0}\">", alarmItemClassName));    // 1
                
                // All alarm text goes through WebUtility.HtmlEncode, so characters such as < or &
                // in names or descriptions show as text rather than markup.
                sb.AppendLine(string.Format("<div style=\"width: 60%; float: left\"><b>System:</b> {0}<br /><b>Type:</b> {1}</div>", WebUtility.HtmlEncode(alarm.System), WebUtility.HtmlEncode(alarm.AlarmType)));
                sb.AppendLine(string.Format("<div style=\"float: left\"><b>Start Time:</b> {0}<br /><b>End Time:</b> {1}</div>", WebUtility.HtmlEncode(alarm.StartTime), WebUtility.HtmlEncode(alarm.EndTime)));
                // The floated swatch is a run of non-breaking spaces coloured by the class from
                // FindClassName.
                sb.AppendLine(string.Format("<div style=\"float: right\" class=\"{0}\">{1}</div>", FindClassName(alarm), "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"));
                sb.AppendLine("<div style=\"clear: both\"></div>");
                // The acknowledge block appears only when AcknowledgeUser is non-empty; items from
                // the alarm list keep the empty default and never show it.
                if (alarm.AcknowledgeUser != string.Empty)
                {
                    sb.AppendLine(string.Format("<div style=\"width: 60%; float: left\"><b>Acknowledge User:</b> {0}</div>", WebUtility.HtmlEncode(alarm.AcknowledgeUser)));
                    sb.AppendLine(string.Format("<div style=\"float: left\"><b>Acknowledge Time:</b> {0}</div>", WebUtility.HtmlEncode(alarm.AcknowledgeTime)));
                    sb.AppendLine("<div style=\"clear: both\"></div>");
                    sb.AppendLine(string.Format("<div><b>Acknowledge Comment:</b><br />{0}</div>", WebUtility.HtmlEncode(alarm.AcknowledgeComment)));
                    sb.AppendLine("<div style=\"clear: both\"></div>");
                }
                
                sb.AppendLine(string.Format("<div><b>Description:</b><br />{0}</div>", WebUtility.HtmlEncode(alarm.Description)));
                sb.AppendLine("<div style=\"clear: both\"></div>");
                sb.AppendLine("</div>");    // Close 1
                sb.AppendLine("<div class=\"spacer\"></div>");
            }

            sb.AppendLine("</div>");    // End data
            sb.AppendLine("</div>");    // End container

            sb.AppendLine("</body>");
            sb.AppendLine("</html>");

            string htmlContents = sb.ToString();
            SaveHtmlFile(htmlContents);
        }

        /// <summary>
        /// Treats the export path as a full file name. A free name is written directly; for an
        /// existing one a number is inserted before its extension, starting at 2.
        /// </summary>
        private void SaveHtmlFile(string htmlContents)
        {
            string fileExtension = ".html";
            string fullPath = LocalCache.Instance.ExportInfo.AlarmExportPath;

            // An empty path shows an error alert and writes nothing.
            if (!string.IsNullOrEmpty(fullPath))
            {
                bool exists = System.IO.File.Exists(fullPath);
                if (!exists)
                    System.IO.File.WriteAllText(fullPath, htmlContents);
                else
                {
                    // File exists, need to generate incremental name
                    if (Path.HasExtension(fullPath))
                    {
                        fileExtension = Path.GetExtension(fullPath);
                        fullPath = Path.ChangeExtension(fullPath, null);
                    }

                    // The first numbered name that does not exist is written and the loop ends.
                    for (uint increment = 2; increment < UInt32.MaxValue; increment++)
                    {
                        string newFilePath = string.Format("{0}{1}{2}", fullPath, increment, fileExtension);
                        exists = System.IO.File.Exists(newFilePath);
                        if (!exists)
                        {
                            System.IO.File.WriteAllText(newFilePath, htmlContents);
                            break;
                        }
                    }
                }
            }
            else
            {
                ApplicationTaskHelpers.ShowErrorMessage(App.IntegralApplication.MainPage, Properties.Resources.General_Alert, Properties.Resources.AlarmExport_PathNotSpecified);
            }
        }

        /// <summary>
        /// Lower-cases the type so matching ignores case, e.g. "VideoLoss" gives "video-loss"; any
        /// type not listed falls to "zone".
        /// </summary>
        private string FindClassName(AlarmItem alarmItem)
        {
            string className = string.Empty;

            switch (alarmItem.AlarmType.ToLowerInvariant())
            {
                case "hardalarm":
                    className = "hard";
                    break;
                case "trigger":
                    className = "trigger";
                    break;
                case "motion":
                    className = "motion";
                    break;
                case "videoloss":
                    className = "video-loss";
                    break;
                case "serial":
                    className = "serial";
                    break;
                case "softalarm":
                    className = "soft";
                    break;
                case "manual":
                    className = "manual";
                    break;
                case "information":
                    className = "information";
                    break;
                case "warning":
                    className = "warning";
                    break;
                case "critical":
                    className = "critical";
                    break;
                default:
                    className = "zone";
                    break;
            }

            return className;
        }

        /// <summary>
        /// Flat string record of one alarm as it appears in the report.
        /// </summary>
        internal class AlarmItem
        {
            public string AlarmType { get; set; }
            public string StartTime { get; set; }
            public string EndTime { get; set; }
            public string Description { get; set; }
            public string System { get; set; }
            public string AcknowledgeTime { get; set; }
            public string AcknowledgeUser { get; set; }
            public string AcknowledgeComment { get; set; }

            /// <summary>
            /// All fields start as empty strings, so fields a source does not set render as blanks
            /// and the AcknowledgeUser check in GenerateAlarmsHtml sees an empty string rather than
            /// null.
            /// </summary>
            public AlarmItem()
            {
                this.AlarmType = string.Empty;
                this.StartTime = string.Empty;
                this.EndTime = string.Empty;
                this.Description = string.Empty;
                this.System = string.Empty;
                this.AcknowledgeTime = string.Empty;
                this.AcknowledgeUser = string.Empty;
                this.AcknowledgeComment = string.Empty;
            }

            /// <summary>
            /// Internal class to sort the AlarmItem list.
            /// </summary>
            internal class AlarmComparer : IComparer<AlarmItem>
            {
                /// <summary>
                /// Orders by descending start time: it returns 1 when y starts later, so later
                /// alarms come first, and a null item sorts after any non-null one.
                /// </summary>
                public int Compare(AlarmItem x, AlarmItem y)
                {
                    if (x == null)
                    {
                        if (y == null)
                            return 0;
                        else
                            return 1;
                    }
                    else
                    {
                        if (y == null)
                            return -1;

                        // Convert.ToDateTime throws a FormatException when StartTime is not a date
                        // readable in the current culture, such as an empty string.
                        DateTime dateY = Convert.ToDateTime(y.StartTime);
                        DateTime dateX = Convert.ToDateTime(x.StartTime);
                        if (dateY > dateX)
                            return 1;
                        else if (dateX > dateY)
                            return -1;
                        else 
                            return 0;
                    }
                }
            }
        }
    }
}
