using System.Runtime.InteropServices;

namespace Dranetia.UniversalKeyboard
{
	/// <summary>
	/// COM interface of CFrontPanel.
	/// </summary>
	[ComVisible(true)]
	public interface ICFrontPanel
	{
		bool FrontPanelExists();
	}
}
