/*
 * Exposes a COM-visible class whose one method answers whether the front panel device is present,
 * by calling the Advantech class's WMI lookup.
 */
using System;
using System.Runtime.InteropServices;
using Dranetia.UniversalKeyboard.FrontPanel;

namespace Dranetia.UniversalKeyboard
{
	[ComVisible(true)]
	[Guid("468EC306-98E2-4953-9E4C-C1375DE7C7F9")]
	public class CFrontPanel : ICFrontPanel
	{
		public CFrontPanel()
		{
		}

		public bool FrontPanelExists()
		{
			return Advantech.FrontPanelExists();
		}
	}
}
