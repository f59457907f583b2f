/*
 * Opens the updater window for update items queued through CreateItem. CanExecute enables the task
 * only when the local configuration cache marks updates as enabled and available and at least one
 * item is queued. OnExecute re-checks that, then hands a copy of the queue to a new Updater shown
 * over the main page and empties the queue. If Platform.FindWindow finds a "DS Update" window,
 * that window is brought to the front instead of opening another.
 */
using System;
using System.Collections.Generic;
using Syraro.Tasks.Update;
using ObraNia.Context;
using ObraNia.Sources;
using Integral.Common.Persistence;
using System.Windows;
using Dranetia.UniversalKeyboard.Win32;

namespace Syraro.Tasks
{
    public class UpdateTask : ApplicationTaskBase
    {
        private List<UpdateItem> UpdateItems { get; set; }

        public UpdateTask()
        {
            this.Name = Syraro.Properties.Resources.Update_Available;
            this.Category = Syraro.Properties.Resources.Category_Tab;
            this.Description = string.Format(Syraro.Properties.Resources.Update_Available_For, Syraro.Properties.Resources.Application_Title);
            this.Image = App.CreateImageSource("Update_Image.png");
            ShowOnRightClick = false;

            UpdateItems = new List<UpdateItem>();
        }

        private static bool WindowExists
        {
            get
            {
                bool b = false;
                // Reading this property has a side effect: a window that is found is brought to
                // the foreground.
                IntPtr handle = Platform.FindWindow("DS Update");
                if (handle != IntPtr.Zero)
                {
                    Platform.SetForegroundWnd(handle);
                    b = true;
                }
                return b;
            }
        }

        public void CreateItem(UpdateItem item)
        {
            // Duplicates, as judged by List.Contains, are not queued twice.
            if (!UpdateItems.Contains(item))
                UpdateItems.Add(item);
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            if (!LocalCache.Instance.Configurations.UpdatesEnabled)
                return false;

            if (!LocalCache.Instance.Configurations.UpdateAvailable)
                return false;

            return UpdateItems.Count > 0;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            // Re-checks with null arguments, which CanExecute does not use, because the
            // configuration or queue may have changed since the task was enabled.
            if (!CanExecute(null,null))
                return;

            List<UpdateItem> items = new List<UpdateItem>(UpdateItems);
            // The queue is emptied before the window check, so queued items are dropped even when
            // an existing updater window is focused instead.
            UpdateItems.Clear();

            if (WindowExists)
                return;

            Updater updater = new Updater(items, application.MainPage);
            updater.Show();
        }
    }
}
