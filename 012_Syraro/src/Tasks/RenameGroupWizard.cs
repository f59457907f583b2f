using System;
using System.Linq;
using System.ServiceModel.Configuration;
using System.Windows;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using Syraro.Properties;
using ObraNia.Sources.UI.Controls;

// Rename Remove First then Add Renamed into place
namespace Syraro.Tasks
{
    /// Create Wzrd that let's the user enter a new GroupName and run with it.
    internal class RenameGroupWizard : ApplicationWizard
    {
        string _NewGroupName = null; // We need this value to pass back.
        RenderGroup _RenderGroup = null;
        RenameGroupPage _renameGroupPage = null;

        public RenderGroup RenderGroup { set { _RenderGroup = value; } }

        public RenameGroupWizard()
        {
            // Set the properties for the wizard from the resource file.
            this.Name = Properties.Resources.RenameGroup_Name;
            this.Description = Properties.Resources.RenameGroup_Description;
        }

        protected override object GetNextPage(object page, string result)
        {
            if (page == null) // First Page.
            {
                _renameGroupPage = new RenameGroupPage();
                _renameGroupPage.GroupName = _RenderGroup.Name;// Inject the page with name.
                return _renameGroupPage;
            }
            else
            {
                if (page is RenameGroupPage)
                {
                     // The name is captured on leaving the page; if the page is never left, the
                     // end run changes nothing.
                     _NewGroupName = _renameGroupPage.GroupName;
                }
                return base.GetNextPage(page, result);
            }
        }

        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
            if (!cancelled)
            {
                if (_NewGroupName != null && _RenderGroup != null)
                {
                    // Same object, not a copy; it is removed by its old name before that name is
                    // overwritten.
                    RenderGroup copyOfRenderGroup = _RenderGroup;
                     // Remove Name-G<this one> from Local Cache.

                    RemoveGroup(_RenderGroup, LocalCache.Instance);

                        // Add New Name-G<this one> to LocalCache
                        copyOfRenderGroup.Name = _NewGroupName;

                        // The group is re-added at the end of the list, so its position in the
                        // cache changes.
                        AddGroup(copyOfRenderGroup, LocalCache.Instance);

                    // The secondary list keeps showing the old name until its context is rebuilt.
                    application.ContextManagers["CONTEXT_SECONDARY"].Invalidate();// Secondary needs to be updated to reflect a name change.
                }
            }
            base.OnWizardEndRun(application, cancelled);
        }

        private void RemoveGroup(RenderGroup renderGroup, LocalCache cache)
        {
        	if ( cache != null )
        	{
        		// Removes only the first group with a matching name and saves straight away; the
        		// cache is saved again after adding.
        		for (int i = 0; i < cache.Groups.Count; i++)
        		{
        			if (System.String.Equals(renderGroup.Name, cache.Groups[i].Name))
        			{
        				cache.Groups.RemoveAt(i);
        				cache.Save();
        				break;
        			}
        		}
        	}
        }

        private void AddGroup(RenderGroup renderGroup, LocalCache cache)
        {
            if (cache != null)
            {
                cache.Groups.Add(renderGroup);
                cache.Save();
            }
        }
    }
}
