/*
 * A one-page wizard that shows the recall list page with only a Close command.
 */
using ObraNia.UI.Windows;
using ObraNia.Sources;


namespace Syraro.Tasks
{
    class RecallListWizard : ApplicationWizard
    {
        public RecallListWizard( IntegralApplication application )
        {
            Name = Properties.Resources.RecallList_Name;
            Icon = App.CreateImageSource("DiscoverSystems_Image.png");
        }

        protected override object GetNextPage(object page, string result)
        {
            // The first call, with no page yet, builds the page; any later call returns null, so
            // no further page follows.
            if( page == null )
                return GenerateRecallListPage();
            return null;
        }
        
        private object GenerateRecallListPage()
        {
            var page = new RecallListPage()
            {
                MainInstruction = Properties.Resources.RecallList_Desc2,
                Commands = { DialogCommands.Close }
            };

            return page;
        }
    }
}
