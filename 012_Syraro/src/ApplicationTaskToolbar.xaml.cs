/*
 * Shows one button for each application task that can currently run against the application's
 * "CONTEXT_OUTPUT" context manager, grouped by category with a thin separator between groups. The
 * panel is rebuilt in three cases: when the assigned context manager's selection changes, when the
 * public UpdateTasks is called, and after any button click. Calls made from another thread are
 * queued onto the panel's dispatcher first. The assigned ContextManager is used only as the source
 * of change events; it is not the manager the tasks are tested against.
 */
namespace Syraro
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Collections.Specialized;
    using System.Windows.Threading;

    using ObraNia.Context;

    /// <summary>
    /// Interaction logic for ApplicationTaskToolbar.xaml
    /// </summary>
    public partial class ApplicationTaskToolbar : WrapPanel
    {
        #region Members

        /// <summary>
        /// The SelectedItemsChanged event of this manager triggers rebuilds. UpdateTasks reads the
        /// manager it tests against from the application, not from this field.
        /// </summary>
        IContextManager _ctxMgr;

        /// <summary>
        /// Looked up once, in the constructor. If the resource is not found it stays null and every
        /// button keeps its default style.
        /// </summary>
        Style _taskStyle;

        #endregion

        #region Properties

        public IContextManager ContextManager
        {
            get { return _ctxMgr; }
            set
            {
                // Reference comparison: assigning the same manager again neither resubscribes nor
                // rebuilds.
                if (ContextManager != value)
                {
                    if (_ctxMgr != null)
                    {
                        // Unsubscribe from the previous manager first, so its selection changes no
                        // longer rebuild this panel.
                        _ctxMgr.SelectedItemsChanged -= UpdateTasks;
                    }

                    _ctxMgr = value;
                    if (_ctxMgr != null)
                    {
                        _ctxMgr.SelectedItemsChanged += UpdateTasks;
                    }
                    // Rebuild immediately, including when the manager is set to null, because the
                    // task filter does not depend on this field.
                    UpdateTasks(null, null);
                }
            }
        }

        #endregion

        #region Constructors

        public ApplicationTaskToolbar()
        {
            this.InitializeComponent();
            _taskStyle = TryFindResource("ApplicationTask_Style") as Style;
        }

        #endregion

        #region Methods
        public void UpdateTasks()
        {
            UpdateTasks(null, null);
        }
        void UpdateTasks(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Off the UI thread, the call is queued on this panel's dispatcher at DataBind
            // priority with the same arguments, and the method returns. The rebuild runs later on
            // the UI thread.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new NotifyCollectionChangedEventHandler(UpdateTasks), sender, new object[] { e });
                return;
            }

            List<IApplicationTask> tasks = new List<IApplicationTask>();
            IntegralApplication app = App.IntegralApplication;
            // With no application object, the existing buttons are left untouched.
            if (app == null) return;
            IContextManager ctxMgr = app.ContextManagers["CONTEXT_OUTPUT"];

            // Keeps only the tasks whose CanExecute accepts the output context manager, in the
            // application's task order.
            foreach (var task in app.Tasks)
            {
                if (task.CanExecute(ctxMgr))
                    tasks.Add(task);
            }

            RefreshDataSource(tasks);
        }

        void RefreshDataSource(IEnumerable<IApplicationTask> tasks)
        {
            // Buckets tasks by category. For example, tasks A1, B1 and A2 with categories A, B and
            // A put A1 and A2 in one group and B1 in another, with one separator between the two
            // groups.
            Dictionary<string, IList<IApplicationTask>> cats = new Dictionary<string, IList<IApplicationTask>>();

            string nullCategory;
            if (tasks != null)
            {
                nullCategory = "<---NULL--->";
                foreach (var qt in tasks)
                {
                    var task = qt as IApplicationTask;

                    var category = task.Category;
                    // Tasks with a null or empty Category share one placeholder bucket.
                    if (String.IsNullOrEmpty(category))
                        category = nullCategory;

                    if (!cats.ContainsKey(category))
                        cats.Add(category, new List<IApplicationTask>());

                    cats[category].Add(task);
                }
            }

            // Old children are removed before rebuilding, so null or empty input leaves the panel
            // empty.
            Children.Clear();
            int cn = 0;
            foreach (var cat in cats.Keys)
            {
                foreach (var ct in cats[cat])
                {
                    var task = ct as IApplicationTask;
                    Button b = new Button();
                    b.Click += ExecuteTask_Handler;
                    b.Content = task;
                    b.Style = _taskStyle;
                    // The task is both the button content and its Tag, so the click handler can
                    // recover it from the sender.
                    b.Tag = task;

                    Children.Add(b);
                }

                // Adds a separator after every group except the last. With two groups, cn becomes
                // 1 (less than 2, so a separator is added) and then 2 (not less, so none is
                // added).
                if (++cn < cats.Count)
                {
                    Rectangle r = new Rectangle();
                    r.VerticalAlignment = VerticalAlignment.Stretch;
                    r.Width = 1;
                    r.Fill = SystemColors.GrayTextBrush;
                    r.Margin = new Thickness(4, 2, 4, 2);
                    Children.Add(r);
                }
            }
        }

        void ExecuteTask_Handler(object sender, RoutedEventArgs e)
        {
            var b = sender as Button;
            if (b != null)
            {
                var task = b.Tag as IApplicationTask;
                if (task != null)
                {
                    IntegralApplication app = App.IntegralApplication;
                    task.Execute(app);
                }
                // The click is marked handled only when the sender is a button.
                e.Handled = true;
            }
            // Rebuilds after every click, so the buttons reflect which tasks can execute after the
            // task ran.
            UpdateTasks(null, null);
        }
        #endregion
    }
}
