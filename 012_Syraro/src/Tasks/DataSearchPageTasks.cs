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
        /// <summary>
        /// True for Next and Last, false for First and Previous.
        /// </summary>
        private readonly bool _towardsEnd;

        protected DataSearchPageTaskBase(bool towardsEnd, string name, string description, string image)
        {
            _towardsEnd = towardsEnd;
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
            // This is checked again at run time, so a call made when no page exists that way does
            // nothing.
            if (result != null && CanMove(result))
                Move(result);
        }

        /// <summary>
        /// Whether the page this task goes to exists: one after the current one towards the end,
        /// one before it towards the start.
        /// </summary>
        private bool CanMove(IDataSearchResult result)
        {
            // Pages run from 0 to PageCount - 1. With PageCount 3, Next and Last are enabled on
            // pages 0 and 1, and First and Previous on pages 1 and 2. With PageCount 0 or 1, no
            // task is enabled.
            return _towardsEnd ? result.PageNumber < result.PageCount - 1 : result.PageNumber > 0;
        }

        protected abstract void Move(IDataSearchResult result);

        private static IDataSearchResult GetResult(IntegralApplication application, IContextManager specificContext)
        {
            // A null application falls back to the running one. Only the first selected result
            // counts, and the result is null when none is selected.
            return (application ?? App.IntegralApplication).GetOutputSelectedItems<IDataSearchResult>(specificContext).FirstOrDefault();
        }
    }

    /// <summary>
    /// First shares Previous's rule: it is enabled on any page but 0, not only far from the start.
    /// </summary>
    class DataSearchPageFirstTask : DataSearchPageTaskBase
    {
        public DataSearchPageFirstTask()
            : base(false, Resources.DataSearchPageFirst_Name, Resources.DataSearchPageFirst_Description, "DataSearchPageFirst_Image.png")
        {
        }

        protected override void Move(IDataSearchResult result)
        {
            result.First();
        }
    }

    class DataSearchPagePreviousTask : DataSearchPageTaskBase
    {
        public DataSearchPagePreviousTask()
            : base(false, Resources.DataSearchPagePrevious_Name, Resources.DataSearchPagePrevious_Description, "DataSearchPagePrevious_Image.png")
        {
        }

        protected override void Move(IDataSearchResult result)
        {
            result.Previous();
        }
    }

    class DataSearchPageNextTask : DataSearchPageTaskBase
    {
        public DataSearchPageNextTask()
            : base(true, Resources.DataSearchPageNext_Name, Resources.DataSearchPageNext_Description, "DataSearchPageNext_Image.png")
        {
        }

        protected override void Move(IDataSearchResult result)
        {
            result.Next();
        }
    }

    class DataSearchPageLastTask : DataSearchPageTaskBase
    {
        public DataSearchPageLastTask()
            : base(true, Resources.DataSearchPageLast_Name, Resources.DataSearchPageLast_Description, "DataSearchPageLast_Image.png")
        {
        }

        protected override void Move(IDataSearchResult result)
        {
            result.Last();
        }
    }
}
