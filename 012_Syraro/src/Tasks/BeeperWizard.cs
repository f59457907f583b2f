/*
 * Wizard named from the Beeper_Configuration resource; every page request returns a fresh
 * BeeperUi, whatever page and result are passed in.
 */
using System.Windows;

using Syraro;

namespace Syraro.Tasks
{
    public class BeeperWizard : ApplicationWizard
    {
        public BeeperWizard()
        {
            this.Name = Properties.Resources.Beeper_Configuration;
        }

        protected override object GetNextPage(object page, string result)
        {
            page = GenerateBeeperOptionsPage();

            return page;
        }

        private object GenerateBeeperOptionsPage()
        {
            BeeperUi page = new BeeperUi();

            return page;
        }
    }
}
