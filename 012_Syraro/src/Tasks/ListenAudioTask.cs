/*
 * Adds a task that opens a selected audio stream from the secondary context in the Live output
 * tab. CanExecute looks for any selected audio stream; OnExecute uses only the first selected
 * node, whether or not it is the audio one, and builds a render group from its object.
 */
using System;
using System.Collections.Generic;

using Integral.Common.Persistence;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
	class ListenAudioTask : ApplicationTaskBase
	{
		public ListenAudioTask() : base()
		{
			this.Name = Syraro.Properties.Resources.ListenAudio_Name;
			this.Category = Syraro.Properties.Resources.Category_System;
			this.Description = Syraro.Properties.Resources.ListenAudio_Description;
			this.Image = App.CreateImageSource("Audio_Image.png");
		}

		#region ApplicationTaskBase Overrides

		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
			IContextManager ctxMgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", null, specificContext);

			if (ctxMgr == null)
			{
				return false;
			}

			foreach (IContextNode node in ctxMgr.SelectedItems)
			{
				if (node.ContextObject is IStream)
				{
					if ((node.ContextObject as IStream).Type == StreamType.Audio)
					{
						return true;
					}
				}
			}
			return false;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			IContextManager ctxMgr = null;
			// Looks the manager up directly in the application's dictionary; a missing key ends
			// the task with no change.
			if (!application.ContextManagers.TryGetValue("CONTEXT_SECONDARY",
				out ctxMgr))
			{
				return;
			}

			List<IStream> streams = new List<IStream>();
			IContextNode firstNode = null;
			if (ctxMgr.SelectedItems.Count > 0)
			{
				firstNode = ctxMgr.SelectedItems[0];
			}

			#region Live

			if (firstNode != null)
			{
				RenderPanelOutputContent content = new RenderPanelOutputContent();
				content.Text = Syraro.Properties.Resources.OutputTabTitle_Live;
				content.Type = PrimaryNavigationContextProvider.KEY_Live;

				// If a Live tab can be selected its content is replaced; otherwise the content is
				// added as a new output.
				if (application.OutputManager.SelectOutput(PrimaryNavigationContextProvider.KEY_Live))
				{
					application.OutputManager.SetOutput(content, SetOutputType.Replace);
				}
				else
				{
					application.OutputManager.SetOutput(content);
				}

				// The render group is assigned only after the content has been set as output.
				content.RenderGroup = RenderGroupHelper.GenerateRenderGroup(firstNode.ContextObject);
			}

			#endregion
		}

		#endregion

	}

}
