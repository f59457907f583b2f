/*
 * Keeps the cached recall list as a newest-first list no longer than the configured
 * RecallListCount, and opens the recall list dashboard. AddSystem and UpdateList both re-post
 * themselves to the main page's dispatcher when called from another thread, so the list is only
 * changed on the UI thread. AddSystem copies a system's details into a new entry, trims from the
 * end, then inserts the entry at the front.
 */
using System;
using System.Linq;

using ObraNia.Context;
using ObraNia.Sources;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    class RecallListTask : ApplicationTaskBase
    {
        public RecallListTask()
        {
            this.Name = Properties.Resources.RecallList_Name;
            this.Category = Properties.Resources.Category_TabItem;
            this.Description = Properties.Resources.RecallList_Desc;
            this.Image = App.CreateImageSource("RecallList_Image.png");
        }

        /// <summary>
        /// Adds a system to the Recall list
        /// </summary>
        /// <param name="systemObj"></param>
        public void AddSystem(IIntegralSystem systemObj)
        {
            // Off the UI thread the call is queued with BeginInvoke and returns at once, so the
            // list changes later.
            if (!App.IntegralApplication.MainPage.Dispatcher.CheckAccess())
            {
                App.IntegralApplication.MainPage.Dispatcher.BeginInvoke(new Action<IIntegralSystem>(AddSystem), systemObj);
            }
            else
            {
                // The password is not among the copied fields. No check is made for an entry that
                // already exists, so the same system can appear more than once.
                var obj = new IntegralSystem();
                obj.LastConnected = systemObj.LastConnected;
                obj.Name = systemObj.Name;
                obj.IpAddress = systemObj.IpAddress;
                obj.Username = systemObj.Username;
                obj.SystemType = systemObj.SystemType;
                obj.ServerVersion = systemObj.ServerVersion;

                int localListCount = LocalCache.Instance.RecallList.Count;
                int recallListCount = (int)LocalCache.Instance.RecallListCount;

                // A limit of zero means nothing is ever added.
                if (recallListCount == 0)
                    return;

                // Example: with a limit of 5 and 5 entries, the last is dropped and the new one
                // inserted, giving 5. With 7 entries, UpdateList (run directly here, as we are on
                // the UI thread) trims to 5, one more is dropped, and the insert gives 5.
                if (localListCount == recallListCount)
                    LocalCache.Instance.RecallList.RemoveAt(LocalCache.Instance.RecallList.Count - 1);  // remove the last item
                else if (localListCount > recallListCount)
                {
                    this.UpdateList();
                    LocalCache.Instance.RecallList.RemoveAt(LocalCache.Instance.RecallList.Count - 1);  // remove the last item
                }

                LocalCache.Instance.RecallList.Insert(0, obj);
            }
        }

        public void UpdateList()
        {
            if (!App.IntegralApplication.MainPage.Dispatcher.CheckAccess())
            {
                App.IntegralApplication.MainPage.Dispatcher.BeginInvoke(new Action(UpdateList));
            }
            else
            {
                int localListCount = LocalCache.Instance.RecallList.Count;
                int recallListCount = (int)LocalCache.Instance.RecallListCount;
                // Example: 8 entries and a limit of 5 remove 3 from the end. When the list is not
                // longer than the limit, removeCount is zero or negative and the loop does
                // nothing.
                int removeCount = localListCount - recallListCount;
                for (int i = 0; i < removeCount; i ++ )
                    LocalCache.Instance.RecallList.RemoveAt(LocalCache.Instance.RecallList.Count - 1);  // remove the last item
            }
        }

        #region IApplicationTask Members

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            var outputSelectedItems = ApplicationTaskHelpers.GetOutputSelectedItems<SystemListOutputContent>(application, specificContext);
            // The task is only enabled while something is selected in the system list output.
            return outputSelectedItems.Any();
        }

        protected override void OnExecute(IntegralApplication application)
        {
            var outputMgr = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputMgr != null)
            {
                // The new dashboard is set only if the current one closes; otherwise nothing
                // changes.
                if (outputMgr.CloseDashboard())
                {
                    var obj = new Syraro.Tasks.RecallListWizard(application);
                    outputMgr.SetDashboard(obj);
                }
            }
        }
        #endregion
    }
}
