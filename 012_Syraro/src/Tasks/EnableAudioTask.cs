/*
 * Adds a task that turns audio on for selected render panel items and is offered while any
 * selected item has audio disabled. OnExecute sets the flag on items in selection order and starts
 * playback on the owning panel for the first item that has audio channels.
 */
using System.Linq;
using System.ComponentModel;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
	public class EnableAudioTask : ApplicationTaskBase
	{
		public EnableAudioTask() : base()
		{
			this.Name = Syraro.Properties.Resources.EnableAudio_Name;
			this.Category = Syraro.Properties.Resources.Category_Miscellaneous;
			this.Description = Syraro.Properties.Resources.EnableAudio_Description;
			this.Image = App.CreateImageSource("Audio_Image.png");
		}

		#region ApplicationTaskBase Overrides

		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
			// Get the input context
			IContextManager inputCtx = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
			if (inputCtx == null) return false;

			RenderPanelItem[] panelItems = ApplicationTaskHelpers.GetSelectedItems<RenderPanelItem>(inputCtx).ToArray();

			foreach (RenderPanelItem panelItem in panelItems)
			{
				if (!panelItem.EnableAudio)
				{
					return true;
				}
			}

			return false;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			// Get the input context
			IContextManager inputCtx = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, null);
			if (inputCtx == null)
				return;

			RenderPanelItem[] panelItems = ApplicationTaskHelpers.GetSelectedItems<RenderPanelItem>(inputCtx).ToArray();

			foreach (RenderPanelItem panelItem in panelItems)
			{
				panelItem.EnableAudio = true;

				if (panelItem.Streams.AudioChannels.Count > 0)
				{
					if (panelItem.Owner is RenderPanel)
					{
						RenderPanel panel = panelItem.Owner as RenderPanel;
						panel.StartPlayingAudio(panelItem);

						// Returning here ends the loop, so items after the one that starts playing
						// keep their previous flag and get no playback; earlier items are flagged
						// but not started.
						return;
					}
				}
			}
		}

		#endregion
	}
}
