/*
 * Gives a WPF grid column a free Tag, and defines EventIdItem, an event code with its alarm names,
 * displayed as its code.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace Syraro
{
	public class TaggedGridViewColumn : GridViewColumn
	{
		public object Tag { get; set; }
	}

}

namespace Syraro.Alarms
{

	public class EventIdItem
	{
		public List<string> Alarms { get; private set; }

		public string EventId { get; set; }

		public EventIdItem()
		{
			Alarms = new List<string>();
		}

		public override string ToString()
		{
			return EventId;
		}
	}

}
