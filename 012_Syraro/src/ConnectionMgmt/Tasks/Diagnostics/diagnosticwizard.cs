using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;


using Integral.Common.Persistence;
using ObraNia.Sources;

using Syraro.WebServices.VssUtility;
using Syraro.Tasks;
using ObraNia.Context;
using ObraNia.UI.Windows;

namespace Syraro.ConnectionMgmt.Tasks.Diagnostics
{
    /// <summary>
    /// Its handlers stay registered on the singleton DiagnosticThread for the life of the process.
    /// Each new wizard adds another pair of handlers.
    /// </summary>
    public class DiagnosticWizard : ApplicationWizard
    {
        private DiagnosticOutput _page = null;
		private readonly object _pageLock = new object();

        public DiagnosticWizard()
        {
            Name = Properties.Resources.Diagnostics_Name;

			// Register for Diagnostic events for when items are ready to be processed.
            DiagnosticThread.Instance.ManualQueryComplete += new DiagnosticThread.ManualQueryCompleteHandler(ManualQueryComplete);
            DiagnosticThread.Instance.DiagnosticItemAdded += new DiagnosticThread.DiagnosticItemAddedHandler(Instance_DiagnosticItemAdded);
        }

        /// <summary>
        /// Event called at the background thread when an item is ready to be added.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        void Instance_DiagnosticItemAdded( object sender, DiagnosticItem item )
        {
			// Events arrive on worker threads. Changes to the collection are marshalled to the
			// page's dispatcher, because the UI thread owns the collection.
			if (_page != null)
			{
				lock (_pageLock)
				{
					// Switch back to the UI thread.
					_page.Dispatcher.BeginInvoke(
						new Action(() => _page.DiagnosticItems.Add(item)));		// Change the underlying results to the UI.
				}
			}
        }

        protected override object GetNextPage(object page, string result)
        {
            // Every call builds a new page and starts a new manual query, whatever the current
            // page is.
            page = GenerateDiagOptionsPage();
            return page;
        }
        
        protected object GenerateDiagOptionsPage()
        {
			lock (_pageLock)
			{
				_page = new DiagnosticOutput();
			}

            // Grab all items east up to being sent to the thread.
            ThreadPool.QueueUserWorkItem(AddItemsAsync);
            return _page;
        }

        /// <summary>
        /// Gets the manual query items ready to be processed.
        /// </summary>
        /// <param name="state"></param>
        private void AddItemsAsync(object state)
        {
            // Pool threads do not take on the UI culture. This sets it so that resource strings
            // such as Diagnostics_Searching are localized.
            Thread.CurrentThread.CurrentUICulture = LocalCache.Instance.CurrentCulture;

            // grab the systems!!
            var diagTask = App.IntegralApplication.GetTask<DiagnosticTask>();
            var systemsToDiagnose = new SystemsToDiagnose(diagTask.Systems);

            foreach (IIntegralSystem s in systemsToDiagnose)
            {
                var item = CreateDiagItem(s);
                // A "Searching" placeholder is added for each system before the query starts.
                // UpdateDiagnosticItem later finds these placeholders by system name.
                Instance_DiagnosticItemAdded(this, item);
            }

            DiagnosticThread.Instance.ManualQuery(diagTask.Systems);
        }

        private DiagnosticItem CreateDiagItem(IIntegralSystem system)
        {
            DiagnosticItem item = new DiagnosticItem
            {
                Error = Properties.Resources.Diagnostics_Searching,
                RepairEnabled = false,
                StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Black),
                SystemName = system.Name,
                DiagnosticInfo =
                {
                    Username = system.Username,
                    Password = system.Password,
                    IPAddress = system.IpAddress,
                    Port = VssUtilityService.DEFAULT_PORT
                }
            };
            return item;
        }

        /// <summary>
        /// Call back from DiagnosticThread that a single query is complete.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="queryStatus"></param>
        private void ManualQueryComplete(object sender, QueryStatus queryStatus)
        {
			if (_page != null)
			{
				lock (_pageLock)
				{
					// Switch back to the UI thread.
					_page.Dispatcher.BeginInvoke(
						new Action(() => UpdateDiagnosticItem(queryStatus)));		// Change the underlying results to the UI.
				}
			}
        }

        /// <summary>
        /// called back on the UI Thread when a single Diag is complete.
        /// </summary>
        /// <param name="queryStatus"></param>
        private void UpdateDiagnosticItem(QueryStatus queryStatus)
        {
            // Items are matched by system name and exclude unit items. Two systems with the same
            // name would both be updated.
            var diagsToUpdate = GetDiagnosticItems(queryStatus.System);

            foreach (DiagnosticItem item in diagsToUpdate)
            {
                if (item == null)
                    continue;

                item.DiagnosticInfo.QryStatus = queryStatus;
                switch (queryStatus.InfoStatus)
                {
                    case QueryStatus.Status.Success:
                        item.RepairEnabled = false;
                        item.StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Green);
                        item.Error = Properties.Resources.Diagnostics_OK;
                        break;
                    case QueryStatus.Status.Fail:
                        item.RepairEnabled = true;
                        item.StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Gray);
                        item.Error = Properties.Resources.Diagnostics_DiagnosticsCheckFailed;
                        break;
                    case QueryStatus.Status.VauDown:
                        item.RepairContent = Properties.Resources.Diagnostics_ConnectAnyway;
                        item.RepairEnabled = true;
                        item.StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Red);
                        item.Error = queryStatus.Info;
                        break;
                    // No case handles any other status, so items with one stay unchanged.
                    case QueryStatus.Status.Unknown:
                        item.RepairEnabled = false;
                        item.StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Red);
                        item.Error = queryStatus.Info;
                        break;
                }
            }
        }

        /// <summary>
        /// Enumerates all the Items with a particular systemName
        /// </summary>
        /// <param name="system"></param>
        /// <returns></returns>
        private IEnumerable<DiagnosticItem> GetDiagnosticItems(IIntegralSystem system)
        {
            if (_page != null)
            {
                foreach (var item in _page.DiagnosticItems)
                {
                    if (item.SystemName == system.Name && item.IsVau == false)
                        yield return item;
                }
            }
        }
    }
}
