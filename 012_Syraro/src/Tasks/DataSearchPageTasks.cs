using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Moves the data search result shown in the selected output to another page. Pages are
    /// numbered from 0 to PageCount - 1; a task is enabled only when its page exists.
    /// </summary>
    abstract class DataSearchPageTaskBase : ApplicationTaskBase
    {
        protected DataSearchPageTaskBase(string name, string description, string image)
        {
            Name = name;
            Category = Resources.Category_Data;
            Description = description;
            Image = App.CreateImageSource(image);
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IDataSearchResult result = GetResult(application, specificContext);
            return result != null && CanMove(result);
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IDataSearchResult result = GetResult(application, null);
            if (result != null && CanMove(result))
                Move(result);
        }

        /// <summary>
        /// Whether the page this task goes to exists.
        /// </summary>
        protected abstract bool CanMove(IDataSearchResult result);

        protected abstract void Move(IDataSearchResult result);

        private static IDataSearchResult GetResult(IntegralApplication application, IContextManager specificContext)
        {
            return (application ?? App.IntegralApplication).GetOutputSelectedItems<IDataSearchResult>(specificContext).FirstOrDefault();
        }
    }

    class DataSearchPageFirstTask : DataSearchPageTaskBase
    {
        public DataSearchPageFirstTask()
            : base(Resources.DataSearchPageFirst_Name, Resources.DataSearchPageFirst_Description, "DataSearchPageFirst_Image.png")
        {
        }

        protected override bool CanMove(IDataSearchResult result)
        {
            return result.PageNumber > 0;
        }

        protected override void Move(IDataSearchResult result)
        {
            result.First();
        }
    }

    class DataSearchPagePreviousTask : DataSearchPageTaskBase
    {
        public DataSearchPagePreviousTask()
            : base(Resources.DataSearchPagePrevious_Name, Resources.DataSearchPagePrevious_Description, "DataSearchPagePrevious_Image.png")
        {
        }

        protected override bool CanMove(IDataSearchResult result)
        {
            return result.PageNumber > 0;
        }

        protected override void Move(IDataSearchResult result)
        {
            result.Previous();
        }
    }

    class DataSearchPageNextTask : DataSearchPageTaskBase
    {
        public DataSearchPageNextTask()
            : base(Resources.DataSearchPageNext_Name, Resources.DataSearchPageNext_Description, "DataSearchPageNext_Image.png")
        {
        }

        protected override bool CanMove(IDataSearchResult result)
        {
            return result.PageNumber < result.PageCount - 1;
        }

        protected override void Move(IDataSearchResult result)
        {
            result.Next();
        }
    }

    class DataSearchPageLastTask : DataSearchPageTaskBase
    {
        public DataSearchPageLastTask()
            : base(Resources.DataSearchPageLast_Name, Resources.DataSearchPageLast_Description, "DataSearchPageLast_Image.png")
        {
        }

        protected override bool CanMove(IDataSearchResult result)
        {
            return result.PageNumber < result.PageCount - 1;
        }

        protected override void Move(IDataSearchResult result)
        {
            result.Last();
        }
    }
}
