/*
 * Deletes the render groups selected in the secondary context from the LocalCache group list after
 * the user confirms, matching cached entries by name. It then saves the cache and invalidates that
 * context so its view refreshes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ObraNia.Context;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using System.Xaml;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using ObraNia.Sources;
using Syraro.Properties;

namespace Syraro.Tasks
{
    class DeleteGroupTask : ApplicationTaskBase
    {
        public DeleteGroupTask()
        {
            Name = Resources.DeleteGroup_Name;
            Category = Resources.Category_System;
            Description = Resources.DeleteGroup_Description;
            Image = App.CreateImageSource("DeleteGroup_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Offered whenever at least one RenderGroup is selected in the secondary context.
            return GetSelectedItems<RenderGroup>(CONTEXT_SECONDARY, application, specificContext).Any();
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager mgr = GetContextManager(CONTEXT_SECONDARY, application);
            if (mgr != null)
            {
                RenderGroup[] groups = GetSelectedItems<RenderGroup>(mgr).ToArray();

                // The confirmation text is a generic multi-group message for two or more groups,
                // or the group's own name for one; with none selected, message stays null and
                // nothing is confirmed or deleted.
                String message = null;
                if (groups.Length > 1)
                    message = Resources.ConfirmDelete_MultipleGroups;
                else if (groups.Length == 1)
                    message = groups[0].Name;

                if (message != null)
                {
                    if (ConfirmDelete(application, message))
                    {
                        LocalCache cache = LocalCache.Instance;
                        if (cache != null)
                        {
                            foreach (var group in groups)
                            {
                                // Removes only the first cached entry whose name equals the
                                // selected group's name (ordinal, case-sensitive); a selected
                                // group with no cached match is skipped.
                                for (int i = 0; i < cache.Groups.Count; i++)
                                {
                                    if (String.Equals(group.Name, cache.Groups[i].Name))
                                    {
                                        cache.Groups.RemoveAt(i);
                                        break;
                                    }
                                }
                            }

                            // Saves once after all removals, then invalidates the same context the
                            // selection came from.
                            cache.Save();
                            mgr.Invalidate();
                        }
                    }
                }
            }
        }
    }
}
