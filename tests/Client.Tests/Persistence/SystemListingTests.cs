using System.Windows.Forms;
using Integral.Common.Persistence;
using Xunit;

namespace Client.Tests.Persistence
{
    public class SystemListingTests
    {
        // The alarm pause window lists the connected systems themselves in its combo box and
        // widens itself to the longest entry's text.
        [Fact]
        public void ASystemInAListShowsItsName()
        {
            using (var list = new ComboBox())
            {
                var system = new IntegralSystem("Front entrance", "127.0.0.1");
                list.Items.Add(system);
                list.Items.Add(new IntegralSystem());

                Assert.Equal("Front entrance", list.GetItemText(list.Items[0]));
                Assert.Equal(string.Empty, list.GetItemText(list.Items[1]));
                system.Name = "Front entrance 2";
                Assert.Equal("Front entrance 2", list.GetItemText(list.Items[0]));
            }
        }
    }
}
