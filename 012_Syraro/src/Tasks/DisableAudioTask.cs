/*
 * Adds a task that turns off audio for the selected render panel items. CanExecute and OnExecute
 * look at the same two cases: an item with audio enabled and an audio stream, and an item with no
 * stream render infos that still holds an audio stream. In the first case OnExecute stops the
 * panel's audio and clears the flag; in the second it removes audio render items from the owning
 * panel's render group.
 */
using System;
using System.Linq;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
	public class DisableAudioTask : ApplicationTaskBase
	{
		public DisableAudioTask() : base()
		{
			this.Name = Syraro.Properties.Resources.DisableAudio_Name;
			this.Category = Syraro.Properties.Resources.Category_Miscellaneous;
			this.Description = Syraro.Properties.Resources.DisableAudio_Description;
			this.Image = App.CreateImageSource("AudioDisable_Image.png");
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
				foreach (IStream source in panelItem.Streams)
				{
					if (source.Type == StreamType.Audio && panelItem.EnableAudio)
					{
						return true;
					}
				}

				// Items with no render infos qualify on any audio stream, whatever EnableAudio
				// says.
				if (panelItem.StreamRenderInfos.Count == 0)
				{
					foreach (IStream source in panelItem.Streams)
					{
						if (source.Type == StreamType.Audio)
							return true;
					}
				}
			}
			return false;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			IContextManager inputCtx = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, null);
			if (inputCtx == null)
				return;

			ISeekableSource search = ApplicationTaskHelpers.GetSelectedSearch(application, inputCtx);

			// All changes run inside the SearchResumer scope, which is disposed when the loop ends
			// or throws.
			using (SearchResumer searchResumer = new SearchResumer(search))
			{
				RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedItems<RenderPanelItem>(inputCtx).ToArray();

				foreach (RenderPanelItem panelItem in items)
				{
					foreach (Stream source in panelItem.Streams)
					{
						if (source.Type == StreamType.Audio && panelItem.EnableAudio)
						{
							RenderPanel panel = panelItem.Owner as RenderPanel;

							// Stop playing audio and clean up the RenderPanel state.
							panel.StopAllAudioStreams();

							// Once cleared, later audio streams of the same item no longer match
							// the condition above.
							panelItem.EnableAudio = false;
						}
					}

					// Remove the audio from the render group.
					if (panelItem.StreamRenderInfos.Count == 0)
					{
						// Get the assigned RenderGroup.
						RenderGroup rg = panelItem.Owner.RenderGroup;
						// Render group entries are matched to panel items by index, so the group
						// must have an entry at the item's position.
						int panelItemIndex = panelItem.Owner.Items.IndexOf(panelItem);

						bool changed = false;

						for (int i = 0; i < rg.Items[panelItemIndex].Items.Count; i++)
						{
							RenderItem renderItem = rg.Items[panelItemIndex].Items[i];

							// Disable audio for this panel item.
							if (renderItem.Stream != null &&
								renderItem.Stream.Type == StreamType.Audio)
							{
								// Stepping i back after RemoveAt stops the next item from being
								// skipped: with [video, audio, audio], removing index 1 returns i
								// to 0, then index 1 finds the second audio.
								rg.Items[panelItemIndex].Items.RemoveAt(i--);
								changed = true;
							}
						}

						// The group is assigned back to the owner only when something was removed.
						if (changed)
							panelItem.Owner.RenderGroup = rg;
					}
				}
			}
		}

		#endregion
	}
}
