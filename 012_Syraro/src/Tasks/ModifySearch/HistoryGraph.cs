using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Runtime.Serialization;
using ObraNia.Sources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Automation.Peers;
using System.Windows.Threading;
namespace Syraro.Tasks.ModifySearch
{
    /// <summary>
    /// Control whose visuals come entirely from OnRender; the static constructor points the default
    /// style key at this type so a theme style for HistoryGraph applies instead of the base Control
    /// style.
    /// </summary>
    public class HistoryGraph : Control
    {
        /// <summary>
        /// Raised after a mouse-wheel zoom over the graph area with the original wheel arguments;
        /// zooms run through ZoomInCommand or ZoomOutCommand do not raise it.
        /// </summary>
        public event EventHandler<MouseWheelEventArgs> OnZoom;

        /// <summary>
        /// Routed commands created in the static constructor and bound at class level, so any
        /// HistoryGraph that receives them zooms about its view centre, because no wheel position
        /// is pending at that point.
        /// </summary>
        public static RoutedCommand ZoomOutCommand;
        public static RoutedCommand ZoomInCommand;

        /// <summary>
        /// Offset of the data area inside the control, exposed read-only; OnRender recomputes it on
        /// each pass from Padding and the 32-pixel label band and writes it through this key.
        /// </summary>
        private static readonly DependencyPropertyKey GraphAreaPaddingKey = DependencyProperty.RegisterReadOnly("GraphAreaPadding", typeof(Thickness), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(new Thickness(0),
                FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty GraphAreaPaddingProperty = GraphAreaPaddingKey.DependencyProperty;

        /// <summary>
        /// Outline pen for the four data bands; the default has thickness 0, so by default the
        /// bands are filled without a visible outline.
        /// </summary>
        public static readonly DependencyProperty GraphPenProperty = DependencyProperty.Register("GraphPen", typeof(Pen), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(new Pen(Brushes.Black, 0),
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Fill for the data area rectangle, drawn before the bands so everything else paints over
        /// it.
        /// </summary>
        public static readonly DependencyProperty GraphBackgroundProperty = DependencyProperty.Register("GraphBackground", typeof(Brush), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(Brushes.Transparent,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Fill brushes for the four stacked bands drawn in OnRender: alarm on top, then event,
        /// motion, and free-run nearest the baseline; each band fills from its own curve down to
        /// the curve of the layer below.
        /// </summary>
        public static readonly DependencyProperty AlarmBrushProperty = DependencyProperty.Register("AlarmBrush", typeof(Brush), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(Brushes.Red,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EventBrushProperty = DependencyProperty.Register("EventBrush", typeof(Brush), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(Brushes.Yellow,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MotionBrushProperty = DependencyProperty.Register("MotionBrush", typeof(Brush), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(Brushes.Blue,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty FreeRunBrushProperty = DependencyProperty.Register("FreeRunBrush", typeof(Brush), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(Brushes.Green,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Fill for the selection rectangle, drawn after the bands and grid ticks so it tints them;
        /// its outline is a separate thin black pen in OnRender.
        /// </summary>
        public static readonly DependencyProperty SelectionBrushProperty = DependencyProperty.Register("SelectionBrush", typeof(Brush), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(51, 97, 109, 126)),
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Share of ViewSpan, in percent, that PreviousPage and NextPage move the centre; the
        /// default 20 on a one-day span moves 4.8 hours.
        /// </summary>
        public static readonly DependencyProperty PageMovePercentageProperty = DependencyProperty.Register("PageMovePercentage", typeof(int), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(20,
                FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// Which edge of the graph the tick marks grow from: Top, Bottom, or Both, as tested in
        /// DrawGridLines.
        /// </summary>
        public static readonly DependencyProperty GridLineLocationProperty = DependencyProperty.Register("GridLineLocation", typeof(HistoryGraphGridLineLocation), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(HistoryGraphGridLineLocation.Top,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Tick lengths as fractions of graph height, chosen by the largest boundary a 15-minute
        /// step lands on; a day tick at 1.0 spans the full height, a 15-minute tick at 0.05 reaches
        /// 5% of it.
        /// </summary>
        public static readonly DependencyProperty DayGridLineSizeRatioProperty = DependencyProperty.Register("DayGridLineSizeRatio", typeof(double), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(1.0,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HalfDayGridLineSizeRatioProperty = DependencyProperty.Register("HalfDayGridLineSizeRatio", typeof(double), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(0.4,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty FourHourGridLineSizeRatioProperty = DependencyProperty.Register("FourHourGridLineSizeRatio", typeof(double), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(0.2,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HourGridLineSizeRatioProperty = DependencyProperty.Register("HourGridLineSizeRatio", typeof(double), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(0.1,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty FifteenMinuteGridLineSizeRatioProperty = DependencyProperty.Register("FifteenMinuteGridLineSizeRatio", typeof(double), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(0.05,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pixel gap a tick class needs between neighbours to be drawn; a class whose interval maps
        /// to this many pixels or fewer is left out.
        /// </summary>
        public static readonly DependencyProperty MinimumGridLineSeperationProperty = DependencyProperty.Register("MinimumGridLineSeperation", typeof(double), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(10.0,
                FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// When true, DrawGridLines adds a horizontal rule along the top edge of the graph area;
        /// BottomGraphLine does the same for the bottom edge.
        /// </summary>
        public static readonly DependencyProperty TopGraphLineProperty = DependencyProperty.Register("TopGraphLine", typeof(bool), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty BottomGraphLineProperty = DependencyProperty.Register("BottomGraphLine", typeof(bool), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Smallest pixel thickness given to a band that has frames in a block, so small nonzero
        /// counts stay visible; GetPathYLocation enforces it layer by layer.
        /// </summary>
        public static readonly DependencyProperty MinimumGraphDataHeightProperty = DependencyProperty.Register("MinimumGraphDataHeight", typeof(double), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(3.00,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Centre of the visible range, stored as UTC. The default is evaluated once when the class
        /// initialises, so every instance left at the default shares that same moment twelve hours
        /// before initialisation. Changes run OnViewTimeChange.
        /// </summary>
        public static readonly DependencyProperty ViewTimeProperty = DependencyProperty.Register("ViewTime", typeof(DateTime), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(DateTime.UtcNow.AddHours(-12),
                FrameworkPropertyMetadataOptions.AffectsRender, OnViewTimeChange));

        /// <summary>
        /// Width of the visible range; ViewTime sits at its midpoint, so the default of one day
        /// shows twelve hours on each side.
        /// </summary>
        public static readonly DependencyProperty ViewSpanProperty = DependencyProperty.Register("ViewSpan", typeof(TimeSpan), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(new TimeSpan(1, 0, 0, 0),
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// ViewTime passed through TimeBias.ToLocal; writing this property from outside converts
        /// back and sets ViewTime through OnViewTimeCurrentLocalityChanged.
        /// </summary>
        public static readonly DependencyProperty ViewTimeCurrentLocalityProperty = DependencyProperty.Register("ViewTimeCurrentLocality", typeof(DateTime), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(OnViewTimeCurrentLocalityChanged));

        /// <summary>
        /// Guard that stops the locality callback from writing ViewTime while OnViewTimeChange is
        /// the one writing the locality; being static, it is shared by all HistoryGraph instances.
        /// </summary>
        private static bool UpdateViewTime = true;

        /// <summary>
        /// Converter between stored times and displayed local times; replacing it reruns the view
        /// and selection callbacks so the local mirror properties are recomputed with the new bias.
        /// </summary>
        public static readonly DependencyProperty TimeBiasProperty = DependencyProperty.Register("TimeBias", typeof(TimeBias), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(new TimeBias(),
                FrameworkPropertyMetadataOptions.AffectsRender, OnTimeBiasChange));

        /// <summary>
        /// Upper bound ZoomOut clamps the span to and CanZoomOut compares against; 13 days by
        /// default.
        /// </summary>
        public static readonly DependencyProperty MaximumGraphTimeSpanProperty = DependencyProperty.Register("MaximumGraphTimeSpan", typeof(TimeSpan), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(new TimeSpan(13, 0, 0, 0),
                FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// Lower bound ZoomIn clamps the span to and CanZoomIn compares against; one hour by
        /// default.
        /// </summary>
        public static readonly DependencyProperty MinimumGraphTimeSpanProperty = DependencyProperty.Register("MinimumGraphTimeSpan", typeof(TimeSpan), typeof(HistoryGraph),
             new FrameworkPropertyMetadata(new TimeSpan(1, 0, 0),
                FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty ZoomDescriptionProperty = DependencyProperty.Register("ZoomDescription", typeof(string), typeof(HistoryGraph),
          new FrameworkPropertyMetadata("Not Set",
              FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// Committed selection start, stored as UTC; DateTime.MinValue marks an absent edge. Its
        /// callback refreshes the local mirror, SelectionSpan and the active start, then runs
        /// OnSelectionChanged.
        /// </summary>
        public static readonly DependencyProperty SelectionStartTimeProperty = DependencyProperty.Register("SelectionStartTime", typeof(DateTime), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(DateTime.MinValue,
                FrameworkPropertyMetadataOptions.AffectsRender, OnSelectionStartTimeChange));

        /// <summary>
        /// Committed selection end, handled by OnSelectionEndTimeChange in the same way as the
        /// start.
        /// </summary>
        public static readonly DependencyProperty SelectionEndTimeProperty = DependencyProperty.Register("SelectionEndTime", typeof(DateTime), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(DateTime.MinValue,
                FrameworkPropertyMetadataOptions.AffectsRender, OnSelectionEndTimeChange));

        /// <summary>
        /// SelectionEndTime minus SelectionStartTime, rewritten by both selection callbacks from
        /// whatever pair is stored at that moment.
        /// </summary>
        private static readonly DependencyPropertyKey SelectionSpanKey = DependencyProperty.RegisterReadOnly("SelectionSpan", typeof(TimeSpan), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(new TimeSpan(0),
                FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty SelectionSpanProperty = SelectionSpanKey.DependencyProperty;

        /// <summary>
        /// Local-time mirror of the committed start; MinValue is kept as MinValue rather than
        /// passed through TimeBias.
        /// </summary>
        private static readonly DependencyPropertyKey SelectionStartTimeCurrentLocalityKey = DependencyProperty.RegisterReadOnly("SelectionStartTimeCurrentLocality", typeof(DateTime), typeof(HistoryGraph),
            new FrameworkPropertyMetadata());

        public static readonly DependencyProperty SelectionStartTimeCurrentLocalityProperty = SelectionStartTimeCurrentLocalityKey.DependencyProperty;

        /// <summary>
        /// Local-time mirror of the committed end, with the same MinValue handling as the start
        /// mirror.
        /// </summary>
        private static readonly DependencyPropertyKey SelectionEndTimeCurrentLocalityKey = DependencyProperty.RegisterReadOnly("SelectionEndTimeCurrentLocality", typeof(DateTime), typeof(HistoryGraph),
            new FrameworkPropertyMetadata());

        public static readonly DependencyProperty SelectionEndTimeCurrentLocalityProperty = SelectionEndTimeCurrentLocalityKey.DependencyProperty;

        /// <summary>
        /// Whether a selection should be treated as present; the callbacks set it true and
        /// OnSelectionChanged and the mouse handlers rederive it from whether both active edges
        /// differ from MinValue.
        /// </summary>
        private static readonly DependencyPropertyKey IsSelectionKey = DependencyProperty.RegisterReadOnly("IsSelection", typeof(bool), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty IsSelectionProperty = IsSelectionKey.DependencyProperty;

        /// <summary>
        /// Selection edges as currently drawn, including mid-drag; DrawSelectionBox and the grips
        /// read these rather than the committed values. Both affect rendering, so a change redraws.
        /// </summary>
        private static readonly DependencyPropertyKey ActiveSelectionStartTimeKey = DependencyProperty.RegisterReadOnly("ActiveSelectionStartTime", typeof(DateTime), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(DateTime.MinValue,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ActiveSelectionStartTimeProperty = ActiveSelectionStartTimeKey.DependencyProperty;

        private static readonly DependencyPropertyKey ActiveSelectionEndTimeKey = DependencyProperty.RegisterReadOnly("ActiveSelectionEndTime", typeof(DateTime), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(DateTime.MinValue,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ActiveSelectionEndTimeProperty = ActiveSelectionEndTimeKey.DependencyProperty;

        /// <summary>
        /// True from a left press inside the graph until release, or until the pointer re-enters
        /// with the button up; while true, OnSelectionChanged skips its frame recount.
        /// </summary>
        private static readonly DependencyPropertyKey IsActivelySelectingKey = DependencyProperty.RegisterReadOnly("IsActivelySelecting", typeof(bool), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty IsActivelySelectingProperty = IsActivelySelectingKey.DependencyProperty;

        /// <summary>
        /// Frame limit for a selection; any negative value (default -1) means no limit, and 0 turns
        /// off mouse selection in OnMouseLeftButtonDown and OnMouseMove.
        /// </summary>
        public static readonly DependencyProperty SelectionMaxProperty = DependencyProperty.Register("SelectionMax", typeof(long), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(Convert.ToInt64(-1),
                FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// Set when the last range checked held more frames than SelectionMax, and cleared when a
        /// range within the limit is accepted.
        /// </summary>
        private static readonly DependencyPropertyKey IsSelectionMaxedKey = DependencyProperty.RegisterReadOnly("IsSelectionMaxed", typeof(bool), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty IsSelectionMaxedProperty = IsSelectionMaxedKey.DependencyProperty;

        /// <summary>
        /// Sum of TotalFrames over the 15-minute blocks in the selection, from GetTotalFrameCount;
        /// 0 when the range is over the limit or a new selection is starting.
        /// </summary>
        private static readonly DependencyPropertyKey SelectedFramesKey = DependencyProperty.RegisterReadOnly("SelectedFrames", typeof(long), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(Convert.ToInt64(0),
                FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty SelectedFramesProperty = SelectedFramesKey.DependencyProperty;

        /// <summary>
        /// Pixel width of each drawn grip bar and of the hover zone around each selection edge in
        /// DetermineGripStatus.
        /// </summary>
        public static readonly DependencyProperty SelectionGripWidthProperty = DependencyProperty.Register("SelectionGripWidth", typeof(double), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(5.0,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Fill for the two grip bars; their outline pen is transparent, so only this brush shows.
        /// </summary>
        public static readonly DependencyProperty SelectionGripBrushProperty = DependencyProperty.Register("SelectionGripBrush", typeof(Brush), typeof(HistoryGraph),
            new FrameworkPropertyMetadata(Brushes.DarkGray,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Bubbling event raised by CheckVideoBlockStatus with VideoBlockRequestEventArgs listing
        /// runs of 15-minute blocks near the view that have no entry in _items.
        /// </summary>
        public static readonly RoutedEvent VideoBlockRequestEvent = EventManager.RegisterRoutedEvent("VideoBlockRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryGraph));

        #region member variables
        /// <summary>
        /// Block data keyed by the start of each 15-minute block; a missing key draws at the
        /// baseline and is reported by CheckVideoBlockStatus.
        /// </summary>
        private SortedDictionary<DateTime, RecordBlock> _items = new SortedDictionary<DateTime, RecordBlock>();
        /// <summary>
        /// Earliest and latest keys in _items, or MinValue when empty; the add paths and the
        /// HistoryData setter keep them current so GetTotalFrameCount can clamp without scanning
        /// the keys.
        /// </summary>
        private DateTime _itemStartDate = DateTime.MinValue;
        private DateTime _itemEndDate = DateTime.MinValue;

        /// <summary>
        /// Layout from the last OnRender: the data area and the 32-pixel label band above it. Mouse
        /// handlers hit-test and map pixels to times against these, so they describe the previous
        /// render.
        /// </summary>
        private Rect _viewGraphBounds;
        private Rect _viewLabelBounds;

        /// <summary>
        /// Fixed end of a drag selection: the press time for a new selection, or the opposite edge
        /// when an existing selection is being resized.
        /// </summary>
        private DateTime _selectionDownClick = DateTime.MinValue;
        /// <summary>
        /// True while the pointer is near a committed edge or after a drag has moved; grips are
        /// drawn and a left press resizes the selection instead of starting a new one.
        /// </summary>
        private bool _selectionGrip = false;

        /// <summary>
        /// Time to zoom about, set by OnMouseWheel from the pointer; MinValue makes ZoomIn and
        /// ZoomOut use the view centre, and both reset it to MinValue afterwards.
        /// </summary>
        private DateTime _zoomCenterTime = DateTime.MinValue;
        /// <summary>
        /// Layers in stacking order from the top down; DrawGraphPath fills between a layer's curve
        /// and the next layer's, and PathBottom stands for the bottom of the bounds.
        /// </summary>
        private enum PathType
        {
            AlarmPath,
            EventPath,
            MotionPath,
            FreeRunPath,
            PathBottom
        }

        /// <summary>
        /// Time under the pointer during right-button panning, updated as the drag proceeds;
        /// MinValue means no pan is in progress.
        /// </summary>
        private DateTime _dragDownClick = DateTime.MinValue;
        #endregion
        #region constructors
        /// <summary>
        /// Seeds the local mirror from the default ViewTime and sets a minimum size. Writing
        /// ViewTimeCurrentLocality fires its callback, which, with UpdateViewTime set, writes
        /// TimeBias.ToUniversal of that value back into ViewTime.
        /// </summary>
        public HistoryGraph()
        {
            ViewTimeCurrentLocality = this.TimeBias.ToLocal(ViewTime);
            this.MinHeight = 48;
            this.MinWidth = 96;
        }

        /// <summary>
        /// Registers the default style key and class-level command bindings, so ZoomIn, ZoomOut and
        /// the built-in navigation PreviousPage and NextPage commands reach any HistoryGraph
        /// without per-instance bindings. Each handler receives the graph as sender and forwards to
        /// its private zoom or page member.
        /// </summary>
        static HistoryGraph()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HistoryGraph), new FrameworkPropertyMetadata(typeof(HistoryGraph)));
            #region register zoom commands and bindings
            ZoomInCommand = new RoutedCommand("ZoomIn", typeof(HistoryGraph));
            CommandBinding zoomInBinding = new CommandBinding(ZoomInCommand);
            zoomInBinding.Executed += new ExecutedRoutedEventHandler(zoomInBinding_Executed);
            zoomInBinding.CanExecute += new CanExecuteRoutedEventHandler(zoomInBinding_CanExecute);
            CommandManager.RegisterClassCommandBinding(typeof(HistoryGraph), zoomInBinding);

            ZoomOutCommand = new RoutedCommand("ZoomOut", typeof(HistoryGraph));
            CommandBinding zoomOutBinding = new CommandBinding(ZoomOutCommand);
            zoomOutBinding.Executed += new ExecutedRoutedEventHandler(zoomOutBinding_Executed);
            zoomOutBinding.CanExecute += new CanExecuteRoutedEventHandler(zoomOutBinding_CanExecute);
            CommandManager.RegisterClassCommandBinding(typeof(HistoryGraph), zoomOutBinding);

            // Paging reuses the built-in NavigationCommands instead of defining new routed
            // commands.
            CommandBinding previousPageBinding = new CommandBinding(NavigationCommands.PreviousPage);
            previousPageBinding.Executed += new ExecutedRoutedEventHandler(previousPageBinding_Executed);
            previousPageBinding.CanExecute += new CanExecuteRoutedEventHandler(previousPageBinding_CanExecute);
            CommandManager.RegisterClassCommandBinding(typeof(HistoryGraph), previousPageBinding);

            CommandBinding nextPageBinding = new CommandBinding(NavigationCommands.NextPage);
            nextPageBinding.Executed += new ExecutedRoutedEventHandler(nextPageBinding_Executed);
            nextPageBinding.CanExecute += new CanExecuteRoutedEventHandler(nextPageBinding_CanExecute);
            CommandManager.RegisterClassCommandBinding(typeof(HistoryGraph), nextPageBinding);
            #endregion
        }

        /// <summary>
        /// Defaults to false so a sender that is not a HistoryGraph disables the command; otherwise
        /// the graph's CanNextPage decides.
        /// </summary>
        private static void nextPageBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (sender is HistoryGraph)
            {
                HistoryGraph graph = sender as HistoryGraph;
                e.CanExecute = graph.CanNextPage;
            }
        }

        /// <summary>
        /// Moves the view forward through NextPage, which caps the step at the current UTC time.
        /// </summary>
        private static void nextPageBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is HistoryGraph)
            {
                HistoryGraph graph = sender as HistoryGraph;
                graph.NextPage();
            }
        }

        /// <summary>
        /// Leaves CanExecute unchanged when the sender is not a HistoryGraph; for a graph,
        /// CanPreviousPage returns true.
        /// </summary>
        private static void previousPageBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is HistoryGraph)
            {
                HistoryGraph graph = sender as HistoryGraph;
                e.CanExecute = graph.CanPreviousPage;
            }
        }

        /// <summary>
        /// Moves the view back through PreviousPage by PageMovePercentage of the span.
        /// </summary>
        private static void previousPageBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is HistoryGraph)
            {
                HistoryGraph graph = sender as HistoryGraph;
                graph.PreviousPage();
            }
        }

        /// <summary>
        /// Starts from false so a non-graph sender disables ZoomOut; a graph enables it while its
        /// span is below MaximumGraphTimeSpan.
        /// </summary>
        private static void zoomOutBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (sender is HistoryGraph)
            {
                HistoryGraph graph = sender as HistoryGraph;
                e.CanExecute = graph.CanZoomOut;
            }
        }

        /// <summary>
        /// Zooms out about the view centre, since a command sets no pending wheel time.
        /// </summary>
        private static void zoomOutBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is HistoryGraph)
            {
                HistoryGraph graph = sender as HistoryGraph;
                graph.ZoomOut();
            }
        }

        /// <summary>
        /// Starts from false so a non-graph sender disables ZoomIn; a graph enables it while its
        /// span exceeds MinimumGraphTimeSpan.
        /// </summary>
        private static void zoomInBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (sender is HistoryGraph)
            {
                HistoryGraph graph = sender as HistoryGraph;
                e.CanExecute = graph.CanZoomIn;
            }
        }

        /// <summary>
        /// Zooms in about the view centre, since a command sets no pending wheel time.
        /// </summary>
        private static void zoomInBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is HistoryGraph)
            {
                HistoryGraph graph = sender as HistoryGraph;
                graph.ZoomIn();
            }
        }

        #endregion
        #region properties

        #region GraphAreaPadding
        public Thickness GraphAreaPadding
        {
            get
            {
                return (Thickness)this.GetValue(GraphAreaPaddingProperty);
            }
        }
        /// <summary>
        /// Only OnRender calls this, and only when the computed padding differs from the stored
        /// one.
        /// </summary>
        private void SetGraphAreaPaddingProperty(Thickness padding)
        {
            this.SetValue(GraphAreaPaddingKey, padding);
        }
        #endregion
        #region GraphPen
        public Pen GraphPen
        {
            get
            {
                return (Pen)this.GetValue(GraphPenProperty);
            }
            set
            {
                this.SetValue(GraphPenProperty, value);
            }
        }
        #endregion
        #region GraphBackground
        public Brush GraphBackground
        {
            get
            {
                return (Brush)this.GetValue(GraphBackgroundProperty);
            }
            set
            {
                this.SetValue(GraphBackgroundProperty, value);
            }
        }
        #endregion
        #region AlarmBrush
        public Brush AlarmBrush
        {
            get
            {
                return (Brush)this.GetValue(AlarmBrushProperty);
            }
            set
            {
                this.SetValue(AlarmBrushProperty, value);
            }
        }
        #endregion
        #region EventBrush
        public Brush EventBrush
        {
            get
            {
                return (Brush)this.GetValue(EventBrushProperty);
            }
            set
            {
                this.SetValue(EventBrushProperty, value);
            }
        }
        #endregion
        #region MotionBrush
        public Brush MotionBrush
        {
            get
            {
                return (Brush)this.GetValue(MotionBrushProperty);
            }
            set
            {
                this.SetValue(MotionBrushProperty, value);
            }
        }
        #endregion
        #region FreeRunBrush
        public Brush FreeRunBrush
        {
            get
            {
                return (Brush)this.GetValue(FreeRunBrushProperty);
            }
            set
            {
                this.SetValue(FreeRunBrushProperty, value);
            }
        }
        #endregion
        #region SelectionBrush
        public Brush SelectionBrush
        {
            get
            {
                return (Brush)this.GetValue(SelectionBrushProperty);
            }
            set
            {
                this.SetValue(SelectionBrushProperty, value);
            }
        }
        #endregion
        #region PageMovePercentage
        /// <summary>
        /// Read by PreviousPage and NextPage as a whole-number percentage and divided by 100.0
        /// there, so values above 100 move more than one full span.
        /// </summary>
        public int PageMovePercentage
        {
            get
            {
                return (int)this.GetValue(PageMovePercentageProperty);
            }
            set
            {
                this.SetValue(PageMovePercentageProperty, value);
            }
        }
        #endregion
        #region GridLineLocation
        public HistoryGraphGridLineLocation GridLineLocation
        {
            get
            {
                return (HistoryGraphGridLineLocation)this.GetValue(GridLineLocationProperty);
            }
            set
            {
                this.SetValue(GridLineLocationProperty, value);
            }
        }
        #endregion
        #region DayGridLineSizeRatio
        public double DayGridLineSizeRatio
        {
            get
            {
                return (double)this.GetValue(DayGridLineSizeRatioProperty);
            }
            set
            {
                this.SetValue(DayGridLineSizeRatioProperty, value);
            }
        }
        #endregion
        #region HalfDayGridLineSizeRatio
        public double HalfDayGridLineSizeRatio
        {
            get
            {
                return (double)this.GetValue(HalfDayGridLineSizeRatioProperty);
            }
            set
            {
                this.SetValue(HalfDayGridLineSizeRatioProperty, value);
            }
        }
        #endregion
        #region FourHourGridLineSizeRatio
        public double FourHourGridLineSizeRatio
        {
            get
            {
                return (double)this.GetValue(FourHourGridLineSizeRatioProperty);
            }
            set
            {
                this.SetValue(FourHourGridLineSizeRatioProperty, value);
            }
        }
        #endregion
        #region HourGridLineSizeRatio
        public double HourGridLineSizeRatio
        {
            get
            {
                return (double)this.GetValue(HourGridLineSizeRatioProperty);
            }
            set
            {
                this.SetValue(HourGridLineSizeRatioProperty, value);
            }
        }
        #endregion
        #region FifteenMinuteGridLineSizeRatio
        public double FifteenMinuteGridLineSizeRatio
        {
            get
            {
                return (double)this.GetValue(FifteenMinuteGridLineSizeRatioProperty);
            }
            set
            {
                this.SetValue(FifteenMinuteGridLineSizeRatioProperty, value);
            }
        }
        #endregion
        #region MinimumGridLineSeperation
        public double MinimumGridLineSeperation
        {
            get
            {
                return (double)this.GetValue(MinimumGridLineSeperationProperty);
            }
            set
            {
                this.SetValue(MinimumGridLineSeperationProperty, value);
            }
        }
        #endregion
        #region TopGraphLine
        public bool TopGraphLine
        {
            get
            {
                return (bool)this.GetValue(TopGraphLineProperty);
            }
            set
            {
                this.SetValue(TopGraphLineProperty, value);
            }
        }
        #endregion
        #region BottomGraphLine
        public bool BottomGraphLine
        {
            get
            {
                return (bool)this.GetValue(BottomGraphLineProperty);
            }
            set
            {
                this.SetValue(BottomGraphLineProperty, value);
            }
        }
        #endregion
        #region MinimumGraphDataHeight
        public double MinimumGraphDataHeight
        {
            get
            {
                return (double)this.GetValue(MinimumGraphDataHeightProperty);
            }
            set
            {
                this.SetValue(MinimumGraphDataHeightProperty, value);
            }
        }
        #endregion
        #region ViewTime
        /// <summary>
        /// Mirrors the new ViewTime into ViewTimeCurrentLocality with UpdateViewTime cleared, so
        /// the locality callback does not convert it back and write ViewTime again, then requests
        /// any missing blocks around the new view.
        /// </summary>
        private static void OnViewTimeChange(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            UpdateViewTime = false;
            TimeBias timeBias = (TimeBias)source.GetValue(TimeBiasProperty);
            DateTime viewTime = (DateTime)args.NewValue;
            source.SetValue(ViewTimeCurrentLocalityProperty, timeBias.ToLocal(viewTime));
            // Restored before the block check so later external writes to the locality property
            // reach ViewTime again.
            UpdateViewTime = true;
            (source as HistoryGraph).CheckVideoBlockStatus();
        }
        public DateTime ViewTime
        {
            get
            {
                return (DateTime)this.GetValue(ViewTimeProperty);
            }
            set
            {
                // SpecifyKind relabels the value as UTC without shifting it, so a local or
                // unspecified time passed here keeps its clock reading.
                this.SetValue(ViewTimeProperty, DateTime.SpecifyKind(value, DateTimeKind.Utc));
            }
        }
        #endregion
        #region ViewSpan
        public TimeSpan ViewSpan
        {
            get
            {
                return (TimeSpan)this.GetValue(ViewSpanProperty);
            }
            set
            {
                this.SetValue(ViewSpanProperty, value);
            }
        }
        #endregion
        #region ViewTimeCurrentLocality
        public DateTime ViewTimeCurrentLocality
        {
            get
            {
                return (DateTime)this.GetValue(ViewTimeCurrentLocalityProperty);
            }
            set
            {
                this.SetValue(ViewTimeCurrentLocalityProperty, value);
            }
        }
        /// <summary>
        /// Converts an externally set local view time back to stored time and writes ViewTime; this
        /// is skipped while OnViewTimeChange is the writer. Writing ViewTime then runs
        /// OnViewTimeChange, which rewrites this property under the guard.
        /// </summary>
        private static void OnViewTimeCurrentLocalityChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue is DateTime)
            {
                if (UpdateViewTime)
                {
                    TimeBias timeBias = (TimeBias)source.GetValue(TimeBiasProperty);
                    DateTime viewTime = (DateTime)args.NewValue;
                    source.SetValue(ViewTimeProperty, timeBias.ToUniversal(viewTime));
                }
            }
        }
        #endregion
        #region TimeBias
        /// <summary>
        /// Reruns the three change callbacks with the current values as both old and new, so the
        /// local mirrors are recomputed with the new bias, the selection is re-evaluated and
        /// SelectionChanged is raised, and missing blocks are requested again.
        /// </summary>
        private static void OnTimeBiasChange(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            OnViewTimeChange(source, new DependencyPropertyChangedEventArgs(ViewTimeProperty, source.GetValue(ViewTimeProperty), source.GetValue(ViewTimeProperty)));
            OnSelectionStartTimeChange(source, new DependencyPropertyChangedEventArgs(SelectionStartTimeProperty, source.GetValue(SelectionStartTimeProperty), source.GetValue(SelectionStartTimeProperty)));
            OnSelectionEndTimeChange(source, new DependencyPropertyChangedEventArgs(SelectionStartTimeProperty, source.GetValue(SelectionEndTimeProperty), source.GetValue(SelectionEndTimeProperty)));
        }
        public TimeBias TimeBias
        {
            get
            {
                return (TimeBias)this.GetValue(TimeBiasProperty);
            }
            set
            {
                this.SetValue(TimeBiasProperty, value);
            }
        }
        #endregion
        #region MaximumGraphTimeSpan
        public TimeSpan MaximumGraphTimeSpan
        {
            get
            {
                return (TimeSpan)this.GetValue(MaximumGraphTimeSpanProperty);
            }
            set
            {
                this.SetValue(MaximumGraphTimeSpanProperty, value);
            }
        }
        #endregion
        #region MinimumGraphTimeSpan
        public TimeSpan MinimumGraphTimeSpan
        {
            get
            {
                return (TimeSpan)this.GetValue(MinimumGraphTimeSpanProperty);
            }
            set
            {
                this.SetValue(MinimumGraphTimeSpanProperty, value);
            }
        }
        #endregion
        #region ZoomDescription
        private string ZoomDescription
        {
            get
            {
                return (string)this.GetValue(ZoomDescriptionProperty);
            }
            set
            {
                this.SetValue(ZoomDescriptionProperty, value);
            }
        }
        #endregion
        #region SelectionStartTime
        public DateTime SelectionStartTime
        {
            get
            {
                return (DateTime)this.GetValue(SelectionStartTimeProperty);
            }
            set
            {
                // Relabels the value as UTC without shifting it, as the ViewTime setter does.
                this.SetValue(SelectionStartTimeProperty, DateTime.SpecifyKind(value, DateTimeKind.Utc));
            }
        }
        /// <summary>
        /// Updates everything derived from the committed start, in order: the local mirror,
        /// SelectionSpan against the stored end, the drawn start, and IsSelection.
        /// OnSelectionChanged then recounts frames and raises SelectionChanged.
        /// </summary>
        private static void OnSelectionStartTimeChange(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            DateTime tmp = (DateTime)args.NewValue;
            TimeBias timeBias = (TimeBias)source.GetValue(TimeBiasProperty);
            // MinValue is left as the absent-edge marker instead of being shifted by the bias.
            if (tmp > DateTime.MinValue) tmp = timeBias.ToLocal(tmp);
            source.SetValue(SelectionStartTimeCurrentLocalityKey, tmp);
            DateTime start = (DateTime)args.NewValue;
            DateTime end = (DateTime)source.GetValue(SelectionEndTimeProperty);
            // Uses whatever end is stored now, so while only the start has been updated the span
            // can be negative, for example while the end is still MinValue.
            source.SetValue(SelectionSpanKey, end.Subtract(start));
            source.SetValue(ActiveSelectionStartTimeKey,args.NewValue);
            // Set to true here; OnSelectionChanged rederives it from the active edges when no drag
            // is running and the range is within SelectionMax.
            source.SetValue(IsSelectionKey, true);
            (source as HistoryGraph).OnSelectionChanged();
        }
        #endregion
        #region SelectionEndTime
        public DateTime SelectionEndTime
        {
            get
            {
                return (DateTime)this.GetValue(SelectionEndTimeProperty);
            }
            set
            {
                this.SetValue(SelectionEndTimeProperty, DateTime.SpecifyKind(value, DateTimeKind.Utc));
            }
        }
        /// <summary>
        /// Mirror of OnSelectionStartTimeChange for the end edge: local mirror, span against the
        /// stored start, the drawn end, IsSelection, then OnSelectionChanged.
        /// </summary>
        private static void OnSelectionEndTimeChange(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            DateTime tmp = (DateTime)args.NewValue;
            TimeBias timeBias = (TimeBias)source.GetValue(TimeBiasProperty);
            if (tmp > DateTime.MinValue) tmp = timeBias.ToLocal(tmp);
            source.SetValue(SelectionEndTimeCurrentLocalityKey, tmp);
            DateTime start = (DateTime)source.GetValue(SelectionStartTimeProperty);
            DateTime end = (DateTime)args.NewValue;
            source.SetValue(SelectionSpanKey, end.Subtract(start));
            source.SetValue(ActiveSelectionEndTimeKey, args.NewValue);
            source.SetValue(IsSelectionKey, true);
            (source as HistoryGraph).OnSelectionChanged();
        }
        #endregion
        #region SelectionSpan
        public TimeSpan SelectionSpan
        {
            get
            {
                return (TimeSpan)this.GetValue(SelectionSpanProperty);
            }
        }
        #endregion
        #region SelectionStartTimeCurrentLocality
        public DateTime SelectionStartTimeCurrentLocality
        {
            get
            {
                return (DateTime)this.GetValue(SelectionStartTimeCurrentLocalityProperty);
            }
        }
        #endregion
        #region SelectionEndTimeCurrentLocality
        public DateTime SelectionEndTimeCurrentLocality
        {
            get
            {
                return (DateTime)this.GetValue(SelectionEndTimeCurrentLocalityProperty);
            }
        }
        #endregion
        #region IsSelection
        public bool IsSelection
        {
            get
            {
                return (bool)this.GetValue(IsSelectionProperty);
            }
        }
        private void SetIsSelectionProperty(bool isselection)
        {
            this.SetValue(IsSelectionKey, isselection);
        }
        #endregion
        #region ActiveSelectionStartTime
        public DateTime ActiveSelectionStartTime
        {
            get
            {
                return (DateTime)this.GetValue(ActiveSelectionStartTimeProperty);
            }
        }
        /// <summary>
        /// Forces the UTC kind on the drawn start, matching the committed properties.
        /// </summary>
        private void SetActiveSelectionStartTimeProperty(DateTime time)
        {
            this.SetValue(ActiveSelectionStartTimeKey, DateTime.SpecifyKind(time, DateTimeKind.Utc));
        }
        #endregion
        #region ActiveSelectionEndTime
        public DateTime ActiveSelectionEndTime
        {
            get
            {
                return (DateTime)this.GetValue(ActiveSelectionEndTimeProperty);
            }
        }
        /// <summary>
        /// Forces the UTC kind on the drawn end, matching the committed properties.
        /// </summary>
        private void SetActiveSelectionEndTimeProperty(DateTime time)
        {
            this.SetValue(ActiveSelectionEndTimeKey, DateTime.SpecifyKind(time,DateTimeKind.Utc));
        }
        #endregion
        #region IsActivelySelecting
        public bool IsActivelySelecting
        {
            get
            {
                return (bool)this.GetValue(IsActivelySelectingProperty);
            }
        }
        private void SetIsActivelySelectingProperty(bool selecting)
        {
            this.SetValue(IsActivelySelectingKey, selecting);
        }
        #endregion
        #region SelectionMax
        public long SelectionMax
        {
            get
            {
                return (long)this.GetValue(SelectionMaxProperty);
            }
            set
            {
                this.SetValue(SelectionMaxProperty, value);
            }
        }
        #endregion
        #region IsSelectionMaxed
        public bool IsSelectionMaxed
        {
            get
            {
                return (bool)this.GetValue(IsSelectionMaxedProperty);
            }
        }
        private void SetIsSelectionMaxedProperty(bool maxed)
        {
            this.SetValue(IsSelectionMaxedKey, maxed);
        }
        #endregion
        #region SelectedFrames
        public long SelectedFrames
        {
            get
            {
                return (long)this.GetValue(SelectedFramesProperty);
            }
        }
        private void SetSelectedFramesProperty(long frameCount)
        {
            this.SetValue(SelectedFramesKey, frameCount);
        }
        #endregion
        #region SelectionGripWidth
        public double SelectionGripWidth
        {
            get
            {
                return (double)this.GetValue(SelectionGripWidthProperty);
            }
            set
            {
                this.SetValue(SelectionGripWidthProperty, value);
            }
        }
        #endregion
        #region SelectionGripBrush
        public Brush SelectionGripBrush
        {
            get
            {
                return (Brush)this.GetValue(SelectionGripBrushProperty);
            }
            set
            {
                this.SetValue(SelectionGripBrushProperty, value);
            }
        }
        #endregion
        #region VideoBlockRequestEvent
        /// <summary>
        /// Handlers receive VideoBlockRequestEventArgs typed as RoutedEventArgs and must cast to
        /// read StartTimes and EndTimes.
        /// </summary>
        public event RoutedEventHandler VideoBlockRequest
        {
            add
            {
                this.AddHandler(VideoBlockRequestEvent, value);
            }
            remove
            {
                this.RemoveHandler(VideoBlockRequestEvent, value);
            }
        }
        #endregion
        #region HistoryData
        /// <summary>
        /// Exposes the block dictionary itself as object; the setter accepts only a
        /// SortedDictionary&lt;DateTime, RecordBlock&gt; and silently ignores anything else,
        /// including null.
        /// </summary>
        public object HistoryData
        {
            get
            {
                return this._items;
            }
            set
            {
                if (value is SortedDictionary<DateTime, RecordBlock>)
                {
                    if (this._items != null)
                    {
                        // Clears the previously held dictionary before swapping, so a reference
                        // obtained earlier from the getter is emptied as well.
                        this._items.Clear();
                    }
                    this._items = value as SortedDictionary<DateTime, RecordBlock>;
                    // Recomputes the extents by scanning the new keys: the first key seeds both
                    // ends and later keys widen them.
                    _itemStartDate = DateTime.MinValue;
                    _itemEndDate = DateTime.MinValue;
                    foreach (DateTime time in this._items.Keys)
                    {
                        if (_itemEndDate == DateTime.MinValue)
                        {
                            _itemEndDate = time;
                            _itemStartDate = time;
                        }
                        if (time < _itemStartDate)
                            _itemStartDate = time;
                        if (time > _itemEndDate)
                            _itemEndDate = time;
                    }
                }
            }
        }
        #endregion
        #endregion
        #region AddRecordBlock methods
        /// <summary>
        /// Converts caller blocks into RecordBlock counts keyed by TimeStart on the calling thread,
        /// then runs AddRecordBlockGUI synchronously on the control's dispatcher thread, so callers
        /// may be on another thread. Each TimeStart must sit on a 15-minute mark or
        /// AddRecordBlockGUI throws, and blocks stored before the failing one remain stored.
        /// </summary>
        public void AddRecordBlock(RecordedVideoBlock[] blocks, TimeSpan serverLocalBias)
        {
            RecordBlock[] guiblocks = new RecordBlock[blocks.Length];
            DateTime[] times = new DateTime[blocks.Length];
            int count = 0;
            foreach (RecordedVideoBlock block in blocks)
            {
                // Constructing each RecordBlock raises the shared RecordBlock.MaxFrameCount when
                // this block's total is larger, which rescales the drawn height of every stored
                // block.
                guiblocks[count] = new RecordBlock(block.TotalImageCount,
                                                   block.MotionImageCount,
                                                   block.AlarmImageCount, 
                                                   block.EventImageCount);
                times[count] = block.TimeStart;
                ++count;
            }
            // Invoke takes one argument plus a params array; guiblocks is wrapped in its own
            // object[] so the RecordBlock array arrives as the second delegate argument instead of
            // being spread into separate arguments by array covariance.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new AddRecordBlocksDelegate(AddRecordBlockGUI), times, new object[] { guiblocks });
        }
        /// <summary>
        /// Marshals ClearRecordBlocksGUI onto the dispatcher thread and waits for it to finish.
        /// </summary>
        public void ClearRecordBlocks()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ClearRecordBlocksDelegate(ClearRecordBlocksGUI));
        }
        /// <summary>
        /// Stores zero-count blocks over a range, so those 15-minute slots draw empty and are no
        /// longer reported as missing. Both ends are floored and the end block is excluded: 10:07
        /// to 11:20 becomes 10:00 to 11:15, 75 minutes, 5 blocks from 10:00 through 11:00.
        /// </summary>
        public void SetRecordBlockToZero(DateTime startTime, DateTime endTime)
        {
            startTime = Get15MinuteBlock(startTime);
            endTime = Get15MinuteBlock(endTime);
            TimeSpan tspan = endTime.Subtract(startTime);
            // If endTime floors to before startTime the count is negative and allocating the array
            // throws; equal ends give an empty array.
            int totalBlocks = Convert.ToInt32(tspan.TotalMinutes / 15.0);
            DateTime[] times = new DateTime[totalBlocks];
            for (int i = 0; i < totalBlocks; i++)
            {
                times[i] = startTime;
                startTime = startTime.AddMinutes(15);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new SetRecordBlockToZeroDelegate(SetRecordBlockToZeroGUI), times);
        }
        /// <summary>
        /// Empties the data, resets the shared MaxFrameCount scale and clears both the active and
        /// the committed selection. IsActivelySelecting is cleared first so the callbacks fired by
        /// the SelectionStartTime and SelectionEndTime writes take OnSelectionChanged's recount
        /// branch. CheckVideoBlockStatus then reports the whole walked range as one missing run.
        /// </summary>
        private void ClearRecordBlocksGUI()
        {
            _items.Clear();
            this._itemStartDate = DateTime.MinValue;
            this._itemEndDate = DateTime.MinValue;
            // MaxFrameCount is static on RecordBlock, so this resets the scale used by every
            // RecordBlock, not only this graph's.
            RecordBlock.MaxFrameCount = 0;
            SetIsActivelySelectingProperty(false);
            SetIsSelectionProperty(false);
            SetSelectedFramesProperty(0);
            SelectionStartTime = DateTime.MinValue;
            SelectionEndTime = DateTime.MinValue;
            SetActiveSelectionStartTimeProperty(DateTime.MinValue);
            SetActiveSelectionEndTimeProperty(DateTime.MinValue);
            // Dropping the grip flag and the anchor makes the next left press start a fresh
            // selection.
            _selectionGrip = false;
            _selectionDownClick = DateTime.MinValue;
            CheckVideoBlockStatus();
            this.InvalidateVisual();
        }
        /// <summary>
        /// Writes a new zero block at each time, replacing any existing block, with one redraw at
        /// the end; zero totals do not lower MaxFrameCount, so the scale from earlier data remains.
        /// </summary>
        private void SetRecordBlockToZeroGUI(DateTime[] times)
        {
            DateTime firstBlock = DateTime.MaxValue;
            DateTime lastBlock = DateTime.MinValue;
            foreach (DateTime time in times)
            {
                RecordBlock tm = new RecordBlock(0, 0, 0, 0);
                AddRecordBlockGUI(time, tm, false);
                if (time < firstBlock)
                    firstBlock = time;
                if (time > lastBlock)
                    lastBlock = time;
            }
                Console.WriteLine
                    ("HistoryGraph:SetRecordBlockToZeroGUI() method called. Record blocks cleared from "
                     + firstBlock.ToString() + " to " + lastBlock.ToString() + "\n");
                this.InvalidateVisual();
        }
        /// <summary>
        /// Checks that the arrays pair up before storing anything, then stores each block with
        /// redraw suppressed and redraws once, logging the earliest and latest times to the
        /// console.
        /// </summary>
        private void AddRecordBlockGUI(DateTime[] times, RecordBlock[] blocks)
        {
            if (times.Length != blocks.Length)
            {
                throw new ArgumentException("There must be as many time entries as there are RecordBlock entries");
            }
            DateTime firstBlock = DateTime.MaxValue;
            DateTime lastBlock = DateTime.MinValue;
            for (int ii = 0; ii < times.Length; ++ii)
            {
                AddRecordBlockGUI(times[ii], blocks[ii], false);
                if (times[ii] < firstBlock)
                    firstBlock = times[ii];
                if (times[ii] > lastBlock)
                    lastBlock = times[ii];
            }
            Console.WriteLine
                ("HistoryGraph:AddRecordBlockGUI() method called. Record blocks added from " 
                    + firstBlock.ToString() + " to " + lastBlock.ToString() + "\n");
            this.InvalidateVisual();
        }
        private delegate void AddRecordBlockDelegate(DateTime time, RecordBlock block);
        private delegate void AddRecordBlocksDelegate(DateTime[] times, RecordBlock[] blocks);
        private delegate void ClearRecordBlocksDelegate();
        private delegate void SetRecordBlockToZeroDelegate(DateTime[] times);
        /// <summary>
        /// Single-block form that redraws immediately; it matches AddRecordBlockDelegate.
        /// </summary>
        private void AddRecordBlockGUI(DateTime time, RecordBlock block)
        {
            AddRecordBlockGUI(time, block, true);
        }
        /// <summary>
        /// Stores one block, then refreshes the selection's frame totals, since new data inside the
        /// committed range changes SelectedFrames and can push it past SelectionMax.
        /// </summary>
        private void AddRecordBlockGUI(DateTime time, RecordBlock block, bool invalidate)
        {
            // Only whole 15-minute marks are accepted: 10:45:00 passes, while 10:50:00 or 10:45:30
            // throws.
            if (time.Second != 0 || time.Millisecond != 0 
                || time.Minute % 15 != 0)
            {
                throw new ArgumentException("time must be in 15 minute increments.");
            }
            // Replacing an existing key leaves the extents alone, because the key set is
            // unchanged.
            if (_items.ContainsKey(time))
            {
                _items[time] = block;
            }
            else
            {
                _items.Add(time, block);
                // MinValue is the empty marker, so the first block stored seeds both extents.
                if (time < _itemStartDate ||_itemStartDate==DateTime.MinValue)
                {
                    _itemStartDate = time;
                }
                if (time > _itemEndDate || _itemEndDate == DateTime.MinValue)
                {
                    _itemEndDate = time;
                }
            }
            // With SelectionMax negative any count is accepted; otherwise a total over the limit
            // sets IsSelectionMaxed and reports 0 frames, leaving the active edges as they were.
            long frames = GetTotalFrameCount(this.SelectionStartTime, this.SelectionEndTime);
            if (SelectionMax >= frames || SelectionMax < 0)
            {
                SetIsSelectionMaxedProperty(false);
                SetSelectedFramesProperty(frames);
            }
            else
            {
                SetIsSelectionMaxedProperty(true);
                SetSelectedFramesProperty(0);
            }
            if (invalidate)
            {
                this.InvalidateVisual();
            }
        }
        #endregion
        #region misc methods
        /// <summary>
        /// Floors a time to the start of its 15-minute block, dropping seconds and below and
        /// keeping Kind: 10:37:42 becomes 10:30:00.
        /// </summary>
        private DateTime Get15MinuteBlock(DateTime time)
        {
            DateTime retval = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute - time.Minute % 15,
                0, 0, time.Kind);
            return retval;
        }
        /// <summary>
        /// Returns the extents and the number of 15-minute steps between them, not the block count:
        /// keys at 10:00 and 11:00 give 4. With no data, both outputs are the current UTC time
        /// floored to 15 minutes and the result is 0.
        /// </summary>
        private int GetItemsStartAndEndTimes(out DateTime start, out DateTime end)
        {
            if (this._items.Count == 0)
            {
                start = this.Get15MinuteBlock(DateTime.UtcNow);
                end = this.Get15MinuteBlock(start);
                return 0;
            }
            start = this._itemStartDate;
            end = this._itemEndDate;
            return Convert.ToInt32(end.Subtract(start).TotalMinutes) / 15;
        }
        /// <summary>
        /// Clamps the requested range to the stored extents, floors both ends and sums TotalFrames
        /// of present blocks with both end blocks included. For 10:10 to 10:40 with data at 10:00,
        /// 10:15 and 10:30, the walk visits all three. A range ending before the first block yields
        /// 0, and a MinValue start is clamped to the first block.
        /// </summary>
        private long GetTotalFrameCount(DateTime startTime, DateTime endTime)
        {
            long frames = 0;

            DateTime itemStart;
            DateTime itemEnd;
            GetItemsStartAndEndTimes(out itemStart, out itemEnd);

            if (startTime < itemStart)
                startTime = itemStart;

            if (endTime > itemEnd)
                endTime = itemEnd;

            startTime = Get15MinuteBlock(startTime);
            endTime = Get15MinuteBlock(endTime);

            for (;startTime <= endTime; startTime = startTime.AddMinutes(15))
            {
                if (_items.ContainsKey(startTime))
                {
                    frames += Convert.ToInt64(_items[startTime].TotalFrames);
                }
            }
            return frames;
        }
        /// <summary>
        /// Walks 15-minute blocks from one block before the view start to one block after its end
        /// and groups consecutive absent keys into runs, raising VideoBlockRequest once if any run
        /// is found. For a 10:05 to 11:05 view the walk covers 9:45 through 11:15; if only 10:15
        /// and 10:30 are absent it reports one run, 10:15 to 10:30.
        /// </summary>
        private void CheckVideoBlockStatus()
        {
            DateTime startBlock = DateTime.MinValue;
            DateTime endBlock = DateTime.MinValue;
            List<DateTime> badStartTimes = new List<DateTime>();
            List<DateTime> badEndTimes = new List<DateTime>();
            DateTime viewStart;
            DateTime viewEnd;
            GetViewStartAndEndTimes(out viewStart, out viewEnd);
            viewStart = viewStart.AddMinutes(-15);
            viewEnd = viewEnd.AddMinutes(15);
            
            for(DateTime time = Get15MinuteBlock(viewStart); time <= viewEnd; time = time.AddMinutes(15))
            {
                if (!_items.ContainsKey(time))
                {
                    if (startBlock == DateTime.MinValue)
                    {
                        startBlock = time;
                    }
                    endBlock = time;
                }
                else
                {
                    // A present block closes the open run; MinValue in startBlock means no run is
                    // open.
                    if (startBlock != DateTime.MinValue)
                    {
                        badStartTimes.Add(startBlock);
                        badEndTimes.Add(endBlock);
                        startBlock = DateTime.MinValue;
                        endBlock = DateTime.MinValue;
                    }
                }
            }
            // Closes a run that reaches the end of the walk.
            if (startBlock != DateTime.MinValue)
            {
                badStartTimes.Add(startBlock);
                badEndTimes.Add(endBlock);
            }
            if (badStartTimes.Count > 0)
            {
                this.RaiseEvent(new VideoBlockRequestEventArgs(VideoBlockRequestEvent, this, badStartTimes, badEndTimes));
            }
        }
        #endregion
        #region drawing methods

        /// <summary>
        /// Picks the label interval from the view span: Day at two days or more, FourHour below two
        /// days, Hour below eight hours. A one-day view gets FourHour labels and a six-hour view
        /// gets Hour labels.
        /// </summary>
        private HistoryGraphMajorGridLine MajorGridLine
        {
            get
            {
                DateTime start, end;
                this.GetViewStartAndEndTimes(out start, out end);
                TimeSpan viewSpan = end.Subtract(start);

                HistoryGraphMajorGridLine retval = HistoryGraphMajorGridLine.Day;
                if (viewSpan.Days < 2)
                {
                    retval = HistoryGraphMajorGridLine.FourHour;
                }
                if (viewSpan.TotalHours < 8)
                {
                    retval = HistoryGraphMajorGridLine.Hour;
                }

                return retval;
            }
        }
        /// <summary>
        /// Lays out a 32-pixel label band at the top of the padded area with the graph below and
        /// publishes the offset as GraphAreaPadding. It then draws the background, the four bands
        /// back to front (alarm, event, motion, free-run), the ticks and labels, and finally the
        /// selection and grips. In design mode it first fills the view with random blocks and a
        /// sample selection.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            
            base.OnRender(drawingContext);
            Rect allLabelBounds = new Rect(this.Padding.Left, this.Padding.Top,
                this.ActualWidth - this.Padding.Left - this.Padding.Right, 
                this.ActualHeight - this.Padding.Top - this.Padding.Bottom);
            this._viewLabelBounds = allLabelBounds;
            this._viewLabelBounds.Height = 32;
            this._viewGraphBounds = allLabelBounds;
            _viewGraphBounds.Y = _viewGraphBounds.Y + _viewLabelBounds.Height;
            _viewGraphBounds.Height = _viewGraphBounds.Height - _viewLabelBounds.Height;

            // Left and top are the graph's offsets from the control edge (Padding.Left, and
            // Padding.Top plus 32); right and bottom work out to 0 because the graph shares the
            // label area's right and bottom edges.
            Thickness graphAreaPadding = new Thickness(_viewGraphBounds.Left, _viewGraphBounds.Top,
                allLabelBounds.Right - _viewGraphBounds.Right, allLabelBounds.Bottom - _viewGraphBounds.Bottom);
            // Written only when the computed padding differs from the stored value.
            if (graphAreaPadding != this.GraphAreaPadding)
            {
                SetGraphAreaPaddingProperty(graphAreaPadding);
            }

            drawingContext.DrawRectangle(this.GraphBackground, new Pen(GraphBackground,0), _viewGraphBounds);

            DateTime start;
            DateTime end;
            this.GetViewStartAndEndTimes(out start, out end);

            // Floored so numBlocks counts whole 15-minute blocks: a one-day view from 00:05 to
            // 00:05 floors to midnight to midnight, 96 blocks. numBlocks only decides whether
            // bands are drawn; DrawGraphPath works out its own range from the view.
            start=this.Get15MinuteBlock(start);
            end=this.Get15MinuteBlock(end);

            int numBlocks = Convert.ToInt32(end.Subtract(start).TotalMinutes / 15.0);
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // Design-mode sample data goes through the normal add path, so it also raises the
                // shared MaxFrameCount and updates the extents.
                System.Random rand = new Random(DateTime.Now.Millisecond);
                DateTime stime = start;
                int totalframes =1000;
                int motionframes=0;
                int alarmframes =0;
                int eventframes = 0;
                for(;stime <= end;stime = stime.AddMinutes(15))
                {
                    motionframes = Convert.ToInt32(totalframes*0.25*rand.NextDouble());
                    eventframes = Convert.ToInt32(totalframes * 0.25 * rand.NextDouble());
                    alarmframes = Convert.ToInt32(totalframes * 0.2 * rand.NextDouble());
                    RecordBlock block = new RecordBlock(totalframes, motionframes, eventframes, alarmframes);
                    this.AddRecordBlockGUI(stime, block, false);
                    // Random walk of the total by up to 100 per block in either direction, floored
                    // at 0.
                    totalframes += Convert.ToInt32(100 - 200 * rand.NextDouble());
                    if (totalframes < 0)
                        totalframes = 0;
                }
                // Sample selection of eight hours centred on ViewTime; assigning it runs the usual
                // selection callbacks.
                SelectionStartTime = ViewTime.AddHours(-4);
                SelectionEndTime = ViewTime.AddHours(4);
                SetActiveSelectionStartTimeProperty(SelectionStartTime);
                SetActiveSelectionEndTimeProperty(SelectionEndTime);
                SetIsSelectionProperty(true);
                if (SelectedFrames > 0)
                {
                    SetSelectedFramesProperty(Convert.ToInt64(rand.NextDouble()*this.SelectionMax));
                }
                _selectionGrip = true;
            }
             
            // No bands are drawn when the floored range holds no whole block.
            if (numBlocks > 0)
            {
                drawingContext.DrawGeometry(this.AlarmBrush, GraphPen, 
                    DrawAlarmPath(_viewGraphBounds, start, numBlocks));
                drawingContext.DrawGeometry(this.EventBrush, GraphPen,
                    DrawEventPath(_viewGraphBounds, start, numBlocks));
                drawingContext.DrawGeometry(this.MotionBrush, GraphPen,
                    DrawMotionPath(_viewGraphBounds, start, numBlocks));
                drawingContext.DrawGeometry(this.FreeRunBrush,GraphPen,
                    DrawFreeRunPath(_viewGraphBounds, start, numBlocks));
            }
            List<KeyValuePair<DateTime, FormattedText>> textDates = GetMajorMarkers();
            DrawGridLines(drawingContext, _viewGraphBounds, _viewLabelBounds, textDates);
            if (IsActivelySelecting || IsSelection)
            {
                // An inverted active range draws nothing, and the method returns before the grips.
                if (ActiveSelectionStartTime > ActiveSelectionEndTime)
                    return;
                drawingContext.DrawGeometry(SelectionBrush, new Pen(Brushes.Black, .01), DrawSelectionBox(_viewGraphBounds));
                // Grips mark both active edges whenever the grip flag is set, so they also show
                // straight after a drag.
                if (_selectionGrip)
                {
                    drawingContext.DrawGeometry(SelectionGripBrush, new Pen(Brushes.Transparent, .01), 
                        DrawSelectionGripBox(_viewGraphBounds, ActiveSelectionStartTime));
                    drawingContext.DrawGeometry(SelectionGripBrush, new Pen(Brushes.Transparent, .01), 
                        DrawSelectionGripBox(_viewGraphBounds, ActiveSelectionEndTime));
                }
            }
        }

        /// <summary>
        /// Returns a bar SelectionGripWidth pixels wide centred on time and clipped to the graph; a
        /// time on or outside the view edges yields a zero-width rectangle at x=0. In a 10:00 to
        /// 14:00 view 400 pixels wide starting at x=0, 11:00 is at ratio 0.25, x=100, so a 5-pixel
        /// grip spans 97.5 to 102.5.
        /// </summary>
        private RectangleGeometry DrawSelectionGripBox(Rect bounds, DateTime time)
        {
            DateTime viewStart;
            DateTime viewEnd;
            TimeSpan viewSpan = GetViewStartAndEndTimes(out viewStart, out viewEnd);
            Rect rect = new Rect(0, bounds.Top, 0, bounds.Height);
            if (time < viewEnd && time > viewStart) // no reason to run all this stuff if the time isn't even in the graph
            {
                double xRatioStart = Convert.ToDouble(time.Subtract(viewStart).Ticks) / viewSpan.Ticks;
                double xStart = xRatioStart * bounds.Width + bounds.Left - SelectionGripWidth / 2;
                double xStop = xRatioStart * bounds.Width + bounds.Left + SelectionGripWidth / 2;
                if (xStart < bounds.Left)
                    xStart = bounds.Left;
                if (xStop > bounds.Right)
                    xStop = bounds.Right;
                rect.X = xStart;
                rect.Width = xStop - xStart;
            }
            return new RectangleGeometry(rect);
        }

        /// <summary>
        /// Maps the active range to pixels, clamping each edge to the view: a start before the view
        /// uses ratio 0 and an end after it uses ratio 1. A range wholly outside the view gives a
        /// zero-width rectangle.
        /// </summary>
        private RectangleGeometry DrawSelectionBox(Rect bounds)
        {
            DateTime viewStart;
            DateTime viewEnd;
            TimeSpan viewSpan = this.GetViewStartAndEndTimes(out viewStart, out viewEnd);
            Rect rect = new Rect(0, bounds.Top, 0, bounds.Height);
            if (ActiveSelectionStartTime < viewEnd && ActiveSelectionEndTime > viewStart) // no reason to run all this stuff if the time isn't even in the graph
            {

                double xRatioStart = 0.0;
                if (viewStart < ActiveSelectionStartTime)
                {
                    xRatioStart = Convert.ToDouble(ActiveSelectionStartTime.Subtract(viewStart).Ticks) / viewSpan.Ticks;
                }
                double xRatioStop = 1.0;
                if (viewEnd > ActiveSelectionEndTime)
                {
                    xRatioStop = Convert.ToDouble(ActiveSelectionEndTime.Subtract(viewStart).Ticks) / viewSpan.Ticks;
                }
                
                double xStart = xRatioStart * bounds.Width + bounds.Left;
                double xStop = xRatioStop * bounds.Width + bounds.Left;
                rect.X = xStart;
                rect.Width = xStop - xStart;
            }
            return new RectangleGeometry(rect);
        }

        /// <summary>
        /// Draws the major labels into the label band, then builds one path of tick marks and
        /// optional edge rules. xRatio is pixels per tick of time, and a tick class is drawn only
        /// if its interval exceeds MinimumGridLineSeperation pixels: a one-day view 960 pixels wide
        /// gives 40 pixels per hour, which is drawn, and exactly 10 per 15 minutes, which is
        /// dropped at the default of 10.
        /// </summary>
        private void DrawGridLines(DrawingContext context, Rect graphBounds, Rect labelBounds, List<KeyValuePair<DateTime,FormattedText>> majorGridLines)
        {
            DateTime start;
            DateTime end;
            TimeSpan viewSpan = GetViewStartAndEndTimes(out start, out end);

            double xRatio = graphBounds.Width / viewSpan.Ticks;
            double xPos;
            double xStart = graphBounds.Left;
            foreach (KeyValuePair<DateTime, FormattedText> kvp in majorGridLines)
            {
                if (kvp.Value != null)
                {
                    // calculate the distance the label should fall from the start and get the actual xPos
                    xPos = kvp.Key.Subtract(start).Ticks * xRatio;
                    // assume center alignment if we can.
                    // however if we cant then align so that the label will fit in the view
                    if (xPos - kvp.Value.Width / 2 < 0)
                    {
                        // The point passed to DrawText is the alignment anchor: left-aligned text
                        // starts there, centred text straddles it, and right-aligned text ends
                        // there.
                        kvp.Value.TextAlignment = TextAlignment.Left;
                        xPos = 0;
                    }
                    else
                        if (xPos + kvp.Value.Width / 2 > labelBounds.Width)
                        {
                            kvp.Value.TextAlignment = TextAlignment.Right;
                            xPos = labelBounds.Width;
                        }
                        else
                        {
                            kvp.Value.TextAlignment = TextAlignment.Center;
                        }
                    // xPos is measured from the graph's left edge, so the graph's Left is added
                    // here and the text's top sits at the top of the label band.
                    context.DrawText(kvp.Value, new Point(graphBounds.Left + xPos,labelBounds.Top));
                }
            }
            PathGeometry path = new PathGeometry();
            if (TopGraphLine)
            {
                PathFigure topFigure = new PathFigure();
                topFigure.StartPoint = graphBounds.TopLeft;
                topFigure.Segments.Add(new LineSegment(graphBounds.TopRight,true));
                path.Figures.Add(topFigure);
            }

            if (BottomGraphLine)
            {
                PathFigure bottomFigure = new PathFigure();
                bottomFigure.StartPoint = graphBounds.BottomLeft;
                bottomFigure.Segments.Add(new LineSegment(graphBounds.BottomRight,true));
                path.Figures.Add(bottomFigure);
            }            
            TimeSpan oneday = new TimeSpan(1, 0, 0, 0);
            TimeSpan twelvehour = new TimeSpan(12, 0, 0);
            TimeSpan fourhour = new TimeSpan(4, 0, 0);
            TimeSpan onehour = new TimeSpan(1, 0, 0);
            TimeSpan fifteenmin = new TimeSpan(0, 15, 0);

            // Each flag compares one interval's width in pixels with the minimum gap; a narrower
            // view or a wider control turns on finer classes.
            bool drawdaylines = oneday.Ticks * xRatio > MinimumGridLineSeperation;
            bool drawtwelvehourlines = twelvehour.Ticks * xRatio > MinimumGridLineSeperation;
            bool drawfourhourlines = fourhour.Ticks * xRatio > MinimumGridLineSeperation;
            bool drawonehourlines = onehour.Ticks * xRatio > MinimumGridLineSeperation;
            bool drawfifteenminlines = fifteenmin.Ticks * xRatio > MinimumGridLineSeperation;
            // Starts at the first 15-minute mark at or after the view start and stops before the
            // end, so a mark exactly at the view end gets no tick.
            DateTime runner = Get15MinuteBlock(start);
            if (runner < start)
            {
                runner = runner.Add(fifteenmin);
            }
            xStart = graphBounds.Left;
            double lineSize;
            PathFigure lineFigure;
            for (; runner < end; runner = runner.AddMinutes(15))
            {
                lineSize = -1;
                // Checks run from the largest interval down, so a midnight step gets the day
                // length; if day ticks are suppressed it falls through to the next allowed class.
                // Hours are read from the stored times, before any TimeBias conversion.
                if (runner.Hour == 0 && runner.Minute == 0 && drawdaylines)
                {
                    lineSize = this.DayGridLineSizeRatio;
                }
                else
                    if (runner.Hour % 12 == 0 && runner.Minute == 0 && drawtwelvehourlines)
                    {
                        lineSize = this.HalfDayGridLineSizeRatio;
                    }
                    else
                        if (runner.Hour % 4 == 0 && runner.Minute == 0 && drawfourhourlines)
                        {
                            lineSize = this.FourHourGridLineSizeRatio;
                        }
                        else
                            if (runner.Minute == 0 && drawonehourlines)
                            {
                                lineSize = this.HourGridLineSizeRatio;
                            }
                            else
                                if (drawfifteenminlines)
                                {
                                    lineSize = this.FifteenMinuteGridLineSizeRatio;
                                }
                // lineSize stays -1 when no allowed class matches, and that step draws nothing.
                if (lineSize > 0)
                {
                    xStart=graphBounds.Left + runner.Subtract(start).Ticks * xRatio;
                    if (this.GridLineLocation == HistoryGraphGridLineLocation.Top 
                        || this.GridLineLocation == HistoryGraphGridLineLocation.Both)
                    {
                        lineFigure = new PathFigure();
                        lineFigure.StartPoint = new Point(xStart, graphBounds.Top);
                        // Top ticks hang down by lineSize times the graph height: with a height of
                        // 100 and the default 0.4, a noon tick is 40 pixels long.
                        lineFigure.Segments.Add(new LineSegment(new Point(xStart, graphBounds.Top + graphBounds.Height * lineSize),true));
                        path.Figures.Add(lineFigure);
                    }
                    if (this.GridLineLocation == HistoryGraphGridLineLocation.Bottom
                        || this.GridLineLocation == HistoryGraphGridLineLocation.Both)
                    {
                        lineFigure = new PathFigure();
                        lineFigure.StartPoint = new Point(xStart, graphBounds.Bottom);
                        // Bottom ticks rise from the bottom edge by the same fraction of the
                        // height.
                        lineFigure.Segments.Add(new LineSegment(new Point(xStart, graphBounds.Bottom - graphBounds.Height * lineSize),true));
                        path.Figures.Add(lineFigure);
                    }
                }
            }
            // All ticks and rules share one path stroked with a 1-pixel black pen; GraphPen is not
            // used here.
            context.DrawGeometry(Brushes.Transparent, new Pen(Brushes.Black, 1),path);
        }

        /// <summary>
        /// Each band wrapper pairs a layer with the one below it, so the alarm band fills from the
        /// alarm curve down to the event curve.
        /// </summary>
        private PathGeometry DrawAlarmPath(Rect bounds, DateTime startBlock, int numBlocks)
        {
            return DrawGraphPath(bounds, startBlock, numBlocks,
                    PathType.AlarmPath, PathType.EventPath);
        }

        private PathGeometry DrawEventPath(Rect bounds, DateTime startBlock, int numBlocks)
        {
            return DrawGraphPath(bounds, startBlock, numBlocks,
                    PathType.EventPath, PathType.MotionPath);
        }

        private PathGeometry DrawMotionPath(Rect bounds, DateTime startBlock, int numBlocks)
        {
            return DrawGraphPath(bounds, startBlock, numBlocks,
                    PathType.MotionPath, PathType.FreeRunPath);
        }

        /// <summary>
        /// The free-run band reaches the baseline, since PathBottom maps to the bottom of the
        /// bounds for every block.
        /// </summary>
        private PathGeometry DrawFreeRunPath(Rect bounds, DateTime startBlock, int numBlocks)
        {
            return DrawGraphPath(bounds, startBlock, numBlocks,
                    PathType.FreeRunPath, PathType.PathBottom);
        }

        /// <summary>
        /// Builds one closed figure: the upper curve left to right through the midpoint of each
        /// 15-minute block, a drop at the right edge, the lower curve back right to left, and a
        /// close at the left edge. Because points sit at block midpoints, the values at the exact
        /// view edges are interpolated linearly between the two nearest midpoints. Blocks with no
        /// data map to the bottom of the bounds, so gaps pull both curves to the baseline.
        /// </summary>
        private PathGeometry DrawGraphPath(Rect bounds, DateTime startBlock, int numBlocks,
            PathType topPath, PathType bottomPath)
        {
            PathGeometry path = new PathGeometry();
            PathFigure pf = new PathFigure();

            LineSegment ls;

            TimeSpan blockLength = new TimeSpan(0, 15, 0);
            DateTime viewStart;
            DateTime viewEnd;
            TimeSpan totalViewTime = this.GetViewStartAndEndTimes(out viewStart, out viewEnd);

            // Pixels per tick of time; one block is blockLength.Ticks times xRatio pixels, 10
            // pixels on a one-day view 960 pixels wide.
            double xRatio = bounds.Width / totalViewTime.Ticks;
            DateTime runner = Get15MinuteBlock(viewStart);
            double yStart = 0;
            
            double yCurrent;
            double yLast;
            double xRemainder;
            // View starts after the floored block's midpoint: interpolate between that block and
            // the next. A view start of 10:12 gives runner 10:00 with midpoint 10:07:30 and
            // xRemainder 4.5/15 = 0.3, so y = y(10:00) + 0.3·(y(10:15) − y(10:00)); runner moves
            // to 10:15, whose midpoint is the first vertex.
            if(runner.AddTicks(blockLength.Ticks/2)<viewStart)
            {
                yCurrent=GetPathYLocation(bounds,runner,topPath);
                
                xRemainder=Convert.ToDouble(viewStart.Subtract(runner.AddTicks(blockLength.Ticks/2)).Ticks)/Convert.ToDouble(blockLength.Ticks);
                runner=runner.Add(blockLength);
                yLast=GetPathYLocation(bounds,runner,topPath);
                yStart=yCurrent+(yLast-yCurrent)*xRemainder;
            }
            else
                if(runner.AddTicks(blockLength.Ticks/2)>viewStart)
                {
                    yCurrent=GetPathYLocation(bounds,runner.Subtract(blockLength),topPath);
                    xRemainder=Convert.ToDouble(viewStart.Subtract(runner.Subtract(blockLength).AddTicks(blockLength.Ticks/2)).Ticks)/Convert.ToDouble(blockLength.Ticks);
                    yLast=GetPathYLocation(bounds,runner,topPath);
                    yStart=yCurrent+(yLast-yCurrent)*xRemainder;
                }
                else
                {
                    // View starts exactly on a midpoint: that block's own y is used, and the next
                    // block supplies the first vertex.
                    yStart=GetPathYLocation(bounds,runner,topPath);
                    runner=runner.Add(blockLength);
                }
            pf.StartPoint = new Point(bounds.Left, yStart);
            double xPos = 0;
            double yPos = bounds.Bottom;
            // X of the first vertex, measured from the view start; later vertices step one block
            // width at a time.
            xPos=runner.AddTicks(blockLength.Ticks / 2).Subtract(viewStart).Ticks * xRatio;
            yPos = this.GetPathYLocation(bounds, runner, topPath);
            // Adds midpoints until one would land at or beyond the right edge; on exit, runner is
            // that first block past the edge and yPos is its y.
            while (xPos < bounds.Right)
            {
                ls = new LineSegment(new Point(xPos, yPos),true);
                ls.IsSmoothJoin = true;
                pf.Segments.Add(ls);
                runner = runner.Add(blockLength);
                xPos = xPos + blockLength.Ticks * xRatio;
                yPos = this.GetPathYLocation(bounds, runner, topPath);
            }
            // Interpolates the upper curve at the right edge between the last midpoint drawn and
            // the one past the edge, by how far viewEnd lies beyond the last drawn midpoint.
            if (xPos > bounds.Right)
            {
                yCurrent=GetPathYLocation(bounds,runner.Subtract(blockLength),topPath);
                xRemainder=Convert.ToDouble(viewEnd.Subtract(runner.AddTicks(-1*blockLength.Ticks/2)).Ticks)/Convert.ToDouble(blockLength.Ticks);
                yStart=yCurrent+(yPos-yCurrent)*xRemainder;
            }
            else
            {
                yStart=yPos;
            }
            ls = new LineSegment(new Point(bounds.Right, yStart),true);
            ls.IsSmoothJoin = true;
            pf.Segments.Add(ls);

            // Same right-edge interpolation for the lower layer, which gives the band its vertical
            // right side.
            yPos = this.GetPathYLocation(bounds, runner, bottomPath);
            if (xPos > bounds.Right)
            {
                yCurrent=GetPathYLocation(bounds,runner.Subtract(blockLength),bottomPath);
                xRemainder=Convert.ToDouble(viewEnd.Subtract(runner.AddTicks(-1*blockLength.Ticks/2)).Ticks)/Convert.ToDouble(blockLength.Ticks);
                yStart=yCurrent+(yPos-yCurrent)*xRemainder;
            }
            else
            {
                yStart=yPos;
            }
            ls = new LineSegment(new Point(bounds.Right, yStart),true);
            ls.IsSmoothJoin = true;
            pf.Segments.Add(ls);
            // Steps back to the last block inside the view and walks the lower curve leftwards
            // until a midpoint would fall at or before the left edge.
            runner = runner.Subtract(blockLength);
            xPos = xPos - blockLength.Ticks * xRatio;
            yPos = this.GetPathYLocation(bounds, runner, bottomPath);
            while (xPos > bounds.Left)
            {
                ls = new LineSegment(new Point(xPos, yPos),true);
                ls.IsSmoothJoin = true;
                pf.Segments.Add(ls);

                runner = runner.Subtract(blockLength);
                xPos = xPos - blockLength.Ticks * xRatio;
                yPos = this.GetPathYLocation(bounds, runner, bottomPath);
            }
            // Interpolates the lower curve at the left edge between the block just past it
            // (runner) and the next block inward.
            if (xPos < bounds.Left)
            {
                yCurrent=GetPathYLocation(bounds,runner.Add(blockLength),bottomPath);
                xRemainder=Convert.ToDouble(viewStart.Subtract(runner.AddTicks(blockLength.Ticks/2)).Ticks)/Convert.ToDouble(blockLength.Ticks);
                yStart=yPos+(yCurrent-yPos)*xRemainder;
            }
            else
            {
                yStart=yPos;
            }
            ls = new LineSegment(new Point(bounds.Left, yStart),true);
            ls.IsSmoothJoin = true;
            pf.Segments.Add(ls);
            // IsClosed adds the final segment back to StartPoint, completing the band's left side.
            pf.IsClosed = true;
            path.Figures.Add(pf);            
            return path;
        }

        /// <summary>
        /// Lists label times for the chosen interval, from the first qualifying mark at or after
        /// the view start up to the floored view end, each paired with its formatted label.
        /// </summary>
        private List<KeyValuePair<DateTime, FormattedText>> GetMajorMarkers()
        {
            TimeSpan fifteenmin = new TimeSpan(0, 15, 0);
            DateTime viewStart;
            DateTime viewEnd;
            TimeSpan viewRange;
            viewRange = GetViewStartAndEndTimes(out viewStart, out viewEnd);
            List<KeyValuePair<DateTime, FormattedText>> pointsOfInterest = new List<KeyValuePair<DateTime, FormattedText>>();
            DateTime start = Get15MinuteBlock(viewStart);
            DateTime end = Get15MinuteBlock(viewEnd);
            // A floored start before the view moves to the next 15-minute mark so no label falls
            // left of the view.
            if (start < viewStart)
            {
                start = start.Add(fifteenmin);
            }
            switch (this.MajorGridLine)
            {
                case HistoryGraphMajorGridLine.Day:
                    TimeSpan oneday = new TimeSpan(1, 0, 0, 0);
                    DateTime runner;
                    // Day labels sit at noon. A start of 09:15 moves to 12:00 the same day; a
                    // start of 15:30 first reaches 00:00 of the next day, which is not noon, so 12
                    // more hours land on 12:00 next day. After that there is one label per day.
                    if (start.Hour == 12 && start.Minute == 0)
                    {
                        runner = start;
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner, GetGridLabel(runner)));
                    }
                    else
                    {
                        runner = new DateTime(start.Year, start.Month, start.Day, 
                            start.Hour, 0, 0,0,start.Kind);
                        runner = runner.AddHours(12 - (start.Hour) % 12);
                        
                        if (runner.Hour != 12)
                        {
                            runner = runner.AddHours(12);
                        }
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner, GetGridLabel(runner)));
                    }
                    runner = runner.AddDays(1);
                    for(;runner <= end;runner = runner.AddDays(1))
                    {
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner,GetGridLabel(runner)));
                    }
                    break;
                case HistoryGraphMajorGridLine.FourHour:
                    TimeSpan fourhour = new TimeSpan(4, 0, 0);

                    runner = start;
                    // Four-hour labels fall on hours divisible by 4: a start of 09:15 rounds up to
                    // 12:00, and a start already on such a mark is kept.
                    if (start.Hour % 4 == 0 && start.Minute == 0)
                    {
                        runner = start;
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner, GetGridLabel(runner)));
                    }
                    else
                    {
                        runner = new DateTime(start.Year, start.Month, start.Day,
                            start.Hour, 0, 0, 0, start.Kind);
                        runner = runner.AddHours(4 - start.Hour % 4);
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner, GetGridLabel(runner)));
                    }
                    runner = runner.AddHours(4);
                    for (; runner <= end; runner = runner.AddHours(4))
                    {
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner, GetGridLabel(runner)));
                    }      
                    
                    break;
                case HistoryGraphMajorGridLine.Hour:
                    TimeSpan onehour = new TimeSpan(1, 0, 0);

                    runner = start;
                    // Hour labels: a start of 09:15 moves to 10:00; a start exactly on an hour is
                    // kept as the first label only at midnight, and any other whole hour moves on
                    // to the next hour.
                    if (start.Hour == 0 && start.Minute == 0)
                    {
                        runner = start;
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner, GetGridLabel(runner)));
                    }
                    else
                    {
                        runner = new DateTime(start.Year, start.Month, start.Day,
                            start.Hour, 0, 0, 0, start.Kind);
                        runner = runner.AddHours(1);
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner, GetGridLabel(runner)));
                    }
                    runner = runner.AddHours(1);
                    for (; runner <= end; runner = runner.AddHours(1))
                    {
                        pointsOfInterest.Add(new KeyValuePair<DateTime, FormattedText>(runner, GetGridLabel(runner)));
                    }                    
                    break;
            }
            return pointsOfInterest;
        }

        /// <summary>
        /// Formats a marker time after passing it through TimeBias.ToLocal, so label text is local
        /// while marker positions use stored times: the day name over the short date for Day, and
        /// the short date over the short time otherwise. Text uses the control's font properties
        /// and Foreground.
        /// </summary>
        private FormattedText GetGridLabel(DateTime timeBlock)
        {
            string markerText=string.Empty;
            timeBlock=this.TimeBias.ToLocal(timeBlock);
            switch (this.MajorGridLine)
            {
                case HistoryGraphMajorGridLine.Day:
                    string day = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(timeBlock.DayOfWeek);
                    markerText += day + "\n" + 
                        timeBlock.ToShortDateString();
                    break;
                case HistoryGraphMajorGridLine.FourHour:
                    markerText += timeBlock.ToShortDateString() + "\n" +
                        timeBlock.ToShortTimeString();
                    break;
                case HistoryGraphMajorGridLine.Hour:
                    markerText += timeBlock.ToShortDateString() + "\n" +
                        timeBlock.ToShortTimeString();
                    break;
            }
            FormattedText retval = new FormattedText(markerText, CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight, new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                            FontSize, this.Foreground);
            return retval;
        }

        /// <summary>
        /// Returns the y of a layer's upper edge for one block, stacking free-run at the bottom,
        /// then motion, event, and alarm on top, scaled so MaxFrameCount fills 90% of the height.
        /// Blocks missing from _items return the bottom of the bounds for any layer.
        /// </summary>
        private double GetPathYLocation(Rect bounds, DateTime block, PathType type)
        {
            double height = bounds.Bottom;
            if (this._items.ContainsKey(block))
            {
                // Each height is the top of that layer above the bottom, covering its own frames
                // plus those of the layers below, so the alarm height uses the whole total.
                double alarmHeight = _items[block].AlarmFrameHeightPercentage * bounds.Height * .9;
                double eventHeight = _items[block].EventFrameHeightPercentage * bounds.Height * .9;
                double motionHeight = _items[block].MotionFrameHeightPercentage * bounds.Height * .9;
                double freeHeight = _items[block].FreeRunFrameHeightPercentage * bounds.Height * .9;
                // Each nonempty layer is widened to at least MinimumGraphDataHeight and the layers
                // above move up by the same amount. With a height of 100, a MaxFrameCount of 1000
                // and a block of 500 total with 490 motion and 10 free-run, free-run is 0.9 px, so
                // it becomes 3 and motion, event and alarm rise from 45 to 47.1; motion's own
                // thickness is then 44.1 and needs no change.
                if (freeHeight < this.MinimumGraphDataHeight && _items[block].FreeRunOnlyFrames > 0)
                {
                    motionHeight += (this.MinimumGraphDataHeight-freeHeight);
                    eventHeight += (this.MinimumGraphDataHeight - freeHeight);
                    alarmHeight += (this.MinimumGraphDataHeight - freeHeight);
                    freeHeight = this.MinimumGraphDataHeight;
                }
                if (motionHeight - freeHeight < this.MinimumGraphDataHeight && _items[block].MotionFrames>0)
                {
                    eventHeight += (this.MinimumGraphDataHeight - (motionHeight - freeHeight));
                    alarmHeight += (this.MinimumGraphDataHeight - (motionHeight - freeHeight));
                    motionHeight = freeHeight + this.MinimumGraphDataHeight;
                }
                if (eventHeight - motionHeight < this.MinimumGraphDataHeight && _items[block].EventFrames>0)
                {
                    alarmHeight += (this.MinimumGraphDataHeight - (eventHeight - motionHeight));
                    eventHeight = motionHeight + this.MinimumGraphDataHeight;
                }
                if (alarmHeight - eventHeight < this.MinimumGraphDataHeight && _items[block].AlarmFrames > 0)
                {
                    alarmHeight = eventHeight + this.MinimumGraphDataHeight;
                }
                switch (type)
                {
                    case PathType.AlarmPath:
                        height = bounds.Bottom - alarmHeight;
                        break;
                    case PathType.EventPath:
                        height = bounds.Bottom - eventHeight;
                        break;
                    case PathType.MotionPath:
                        height = bounds.Bottom - motionHeight;
                        break;
                    case PathType.FreeRunPath:
                        height = bounds.Bottom - freeHeight;
                        break;
                    case PathType.PathBottom:
                        height = bounds.Bottom;
                        break;
                }
                // Keeps the point inside the bounds when a computed height is negative, which
                // happens when the category counts add up to more than the total.
                if (height > bounds.Bottom)
                    height = bounds.Bottom;
            }
            return height;
        }

        /// <summary>
        /// ViewTime is the centre: ViewTime 12:00 with a one-day span gives 00:00 to 24:00. The
        /// returned span is end minus start, which for an odd tick count is one tick less than
        /// ViewSpan because of integer halving.
        /// </summary>
        private TimeSpan GetViewStartAndEndTimes(out DateTime start, out DateTime end)
        {
            DateTime viewTime = this.ViewTime;
            start = viewTime.AddTicks(-1*this.ViewSpan.Ticks/2);            
            viewTime = this.ViewTime;
            end = viewTime.AddTicks(this.ViewSpan.Ticks / 2);
            return end.Subtract(start);
        }

        /// <summary>
        /// ViewSpan is set first because ViewTime is then computed from the new span; writing
        /// ViewTime runs OnViewTimeChange and a missing-block check only when the centre actually
        /// changes.
        /// </summary>
        private void SetViewStartAndEndTimes(DateTime start, DateTime end)
        {
            this.ViewSpan = end.Subtract(start);
            this.ViewTime = start.AddTicks(ViewSpan.Ticks / 2);
        }
        #endregion

        #region mouse event handling
        /// <summary>
        /// Inverse of the render mapping over the last rendered graph area; points outside it give
        /// MinValue, which callers treat as no time. With the area 400 pixels wide at x=10 and a
        /// four-hour view, x=110 maps to one hour after the view start.
        /// </summary>
        private DateTime FindTimeFromPoint(Point location)
        {
            if (this._viewGraphBounds.Contains(location))
            {
                DateTime start;
                DateTime end;
                this.GetViewStartAndEndTimes(out start, out end);
                TimeSpan viewSpan = end.Subtract(start);
                return start.AddTicks(Convert.ToInt64((location.X - this._viewGraphBounds.Left) * viewSpan.Ticks / this._viewGraphBounds.Width));
            }
            return DateTime.MinValue;
        }
        /// <summary>
        /// Starts a selection gesture inside the graph unless SelectionMax is 0. With a grip
        /// showing, the press resizes the current selection: the anchor becomes the edge farther
        /// from the press, so dragging moves the nearer edge. Otherwise the old selection is
        /// cleared and the press time becomes the anchor.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (_viewGraphBounds.Contains(e.GetPosition(this)) && this.SelectionMax!=0)
            {
                SetIsActivelySelectingProperty(true);
                if (_selectionGrip==true)
                {
                    //this is where we need to determine if we are moving a start or end time
                    DateTime time = this.FindTimeFromPoint(e.GetPosition(this));
                    TimeSpan startspan = time.Subtract(ActiveSelectionStartTime);
                    TimeSpan endspan = time.Subtract(ActiveSelectionEndTime);
                    if (Math.Abs(startspan.Ticks) < Math.Abs(endspan.Ticks))
                    {
                        _selectionDownClick = ActiveSelectionEndTime;
                    }
                    else
                    {
                        _selectionDownClick = ActiveSelectionStartTime;
                    }
                }
                else
                {
                    SetSelectedFramesProperty(0);
                    SetActiveSelectionStartTimeProperty(DateTime.MinValue);
                    SetActiveSelectionEndTimeProperty(DateTime.MinValue);
                    SetIsSelectionProperty(false);
                    // IsActivelySelecting is already true, so the callbacks fired by committing
                    // MinValue raise SelectionChanged without recounting frames.
                    this.SelectionStartTime = this.ActiveSelectionStartTime;
                    this.SelectionEndTime = this.ActiveSelectionEndTime;
                    _selectionDownClick = FindTimeFromPoint(e.GetPosition(this));
                }
            }
        }

        /// <summary>
        /// Handles three states in order of priority: right-button panning, left-button selecting,
        /// and hover over a committed selection to show or hide the grips.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragDownClick != DateTime.MinValue)
            {
                DateTime time = FindTimeFromPoint(e.GetPosition(this));
                if (time != DateTime.MinValue)
                {
                    // Moves the view by the time difference under the pointer, then re-reads the
                    // time under the pointer from the moved view so the content follows it:
                    // dragging right across what was 30 minutes moves ViewTime 30 minutes earlier.
                    // Each ViewTime write also runs the missing-block check.
                    TimeSpan diff = _dragDownClick.Subtract(time);
                    ViewTime = ViewTime.Add(diff);
                    _dragDownClick = FindTimeFromPoint(e.GetPosition(this));
                }
            }
            else if (IsActivelySelecting && this.SelectionMax!=0)
            {
                DateTime time = FindTimeFromPoint(e.GetPosition(this));
                if (time != DateTime.MinValue)
                {
                    DateTime start;
                    DateTime end;
                    // Anchor and pointer are ordered so the range runs forward whichever way the
                    // drag goes.
                    if (time > _selectionDownClick)
                    {
                        start = _selectionDownClick;
                        end = time;
                    }
                    else
                    {
                        start = time;
                        end = _selectionDownClick;
                    }
                    long frames = GetTotalFrameCount(start, end);
                    // An over-limit range keeps the previous active edges and only sets
                    // IsSelectionMaxed, so the drawn box stays at the last accepted size.
                    if (SelectionMax >= frames || SelectionMax < 0)
                    {
                        SetIsSelectionMaxedProperty(false);
                        SetSelectedFramesProperty(frames);
                        SetActiveSelectionStartTimeProperty(start);
                        SetActiveSelectionEndTimeProperty(end);
                        // Committing while IsActivelySelecting is true makes OnSelectionChanged
                        // skip its recount and just raise SelectionChanged for each edge whose
                        // value changes.
                        this.SelectionStartTime = ActiveSelectionStartTime;
                        this.SelectionEndTime = ActiveSelectionEndTime;
                        SetIsSelectionProperty(ActiveSelectionEndTime != DateTime.MinValue
                            && ActiveSelectionStartTime != DateTime.MinValue);
                    }
                    else
                    {
                        SetIsSelectionMaxedProperty(true);
                    }
                    // Grips show as soon as a drag has moved, so a following press near an edge
                    // resizes instead of restarting.
                    _selectionGrip = true;
                    this.InvalidateVisual();
                }
            }
            else if (IsSelection)
            {
                if (DetermineGripStatus(e.GetPosition(this)))
                {
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Turns the grip flag on when the pointer lies within SelectionGripWidth pixels' worth of
        /// time of either committed edge, and off otherwise. It returns true when the flag turns
        /// on, and also whenever the pointer is away from both edges. With a four-hour view 400
        /// pixels wide and the default width of 5, the zone is 3 minutes on each side of an edge.
        /// Nothing happens while there is no committed start.
        /// </summary>
        private bool DetermineGripStatus(Point position)
        {
            DateTime viewStart;
            DateTime viewEnd;
            TimeSpan viewSpan = this.GetViewStartAndEndTimes(out viewStart, out viewEnd);
            long gripTicks = Convert.ToInt64(Convert.ToDouble(viewSpan.Ticks) * SelectionGripWidth / _viewGraphBounds.Width);
            bool invalidate = false;
            if (this.SelectionStartTime > DateTime.MinValue)
            {
                // A point outside the graph maps to MinValue, which lies outside both zones and so
                // clears the flag.
                DateTime time = FindTimeFromPoint(position);
                bool nearStart = IsSelection && time >= this.SelectionStartTime.AddTicks(-1 * gripTicks)
                    && time <= this.SelectionStartTime.AddTicks(gripTicks);
                if (nearStart)
                {
                    if (!_selectionGrip)
                    {
                        _selectionGrip = true;
                        invalidate = true;
                    }
                }
                else
                {
                    bool nearEnd = IsSelection && time >= this.SelectionEndTime.AddTicks(-1 * gripTicks)
                        && time <= this.SelectionEndTime.AddTicks(gripTicks);
                    if (nearEnd)
                    {
                        if (!_selectionGrip)
                        {
                            _selectionGrip = true;
                            invalidate = true;
                        }
                    }
                    else
                    {
                        _selectionGrip = false;
                        invalidate = true;
                    }
                }
            }
            return invalidate;
        }
        /// <summary>
        /// Ends the gesture. Clearing IsActivelySelecting first means any callback fired by the
        /// commit below takes OnSelectionChanged's recount branch, while edges already committed
        /// during the drag fire no callback. The grip state is then refreshed for the release
        /// point.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsActivelySelecting)
            {
                SetIsActivelySelectingProperty(false);
                this.SelectionStartTime = ActiveSelectionStartTime;
                this.SelectionEndTime = ActiveSelectionEndTime;
                SetIsSelectionProperty(ActiveSelectionEndTime != DateTime.MinValue 
                    && ActiveSelectionStartTime != DateTime.MinValue);
                if (DetermineGripStatus(e.GetPosition(this)))
                {
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Commits the active range when the pointer leaves mid-drag but leaves IsActivelySelecting
        /// set; OnMouseEnter clears it if the button was released outside. A pan in progress ends
        /// here, and missing blocks for the final view are requested.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsActivelySelecting)
            {
                this.SelectionStartTime = ActiveSelectionStartTime;
                this.SelectionEndTime = ActiveSelectionEndTime;
                SetIsSelectionProperty(ActiveSelectionEndTime != DateTime.MinValue && ActiveSelectionStartTime != DateTime.MinValue);
            }
            if (IsSelection)
            {
                if (DetermineGripStatus(e.GetPosition(this)))
                {
                    this.InvalidateVisual();
                }
            }
            if (_dragDownClick != DateTime.MinValue)
            {
                _dragDownClick = DateTime.MinValue;
                CheckVideoBlockStatus();
            }
        }

        /// <summary>
        /// Clears a drag that ended while the pointer was outside; if the left button is still down
        /// the gesture continues.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (IsActivelySelecting && e.LeftButton == MouseButtonState.Released)
            {
                SetIsActivelySelectingProperty(false);
            }
        }

        /// <summary>
        /// Zooms about the time under the pointer: a negative Delta (wheel rotated toward the user)
        /// zooms out and any other value zooms in, then OnZoom is raised with the same arguments.
        /// Limits come from the clamping inside the zoom methods, not from CanZoomIn or CanZoomOut.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (this._viewGraphBounds.Contains(e.GetPosition(this)))
            {
                _zoomCenterTime = FindTimeFromPoint(e.GetPosition(this));
                if (e.Delta < 0)
                {
                    ZoomOut();
                }
                else
                {
                    ZoomIn();
                }
                FireOnZoom(e);
            }
        }

        private void FireOnZoom(MouseWheelEventArgs e)
        {
            // Copies the delegate to a local so the null check and the call use the same handler
            // list.
            var handler = this.OnZoom;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Uses the pending wheel time or, when none is set, the view centre, then clears it so
        /// later command zooms default to the centre again.
        /// </summary>
        private void ZoomIn()
        {
            if (_zoomCenterTime == DateTime.MinValue)
            {
                DateTime start;
                DateTime end;
                this.GetViewStartAndEndTimes(out start, out end);
                _zoomCenterTime = start.AddTicks(this.ViewSpan.Ticks / 2);
            }
            ZoomIn(_zoomCenterTime);
            _zoomCenterTime = DateTime.MinValue;
        }

        /// <summary>
        /// True while the view is wider than MinimumGraphTimeSpan; with the one-hour default, a
        /// one-hour view disables ZoomInCommand.
        /// </summary>
        private bool CanZoomIn
        {
            get
            {
                DateTime start;
                DateTime end;
                this.GetViewStartAndEndTimes(out start, out end);
                if (end.Subtract(start) > this.MinimumGraphTimeSpan)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Shrinks the span by 20%, not below MinimumGraphTimeSpan, trimming each side in
        /// proportion to atTime's position so atTime stays at the same fraction of the view. A
        /// 10:00 to 14:00 view zoomed at 11:00 (25%) loses 48 minutes, 12 from the front and 36
        /// from the back, giving 10:12 to 13:24, where 11:00 is still 25% in.
        /// </summary>
        private void ZoomIn(DateTime atTime)
        {
            DateTime viewStart;
            DateTime viewEnd;
            TimeSpan viewSpan = GetViewStartAndEndTimes(out viewStart, out viewEnd);
            long newSpan = viewSpan.Ticks - Convert.ToInt64(viewSpan.Ticks * .2);
            if (newSpan < this.MinimumGraphTimeSpan.Ticks)
            {
                newSpan = this.MinimumGraphTimeSpan.Ticks;
            }
            long amount = viewSpan.Ticks - newSpan;
            double percentage = Convert.ToDouble(atTime.Subtract(viewStart).Ticks) / Convert.ToDouble(viewSpan.Ticks);
            long frontAppend = Convert.ToInt64(percentage * Convert.ToDouble(amount));
            long backAppend = amount - frontAppend;
            SetViewStartAndEndTimes(viewStart.AddTicks(frontAppend), viewEnd.AddTicks(-1 * backAppend));
            // SetViewStartAndEndTimes only triggers a block check when the centre moves; this call
            // covers a zoom about the exact centre, which changes just the span.
            CheckVideoBlockStatus();
        }

        private void ZoomOut()
        {
            if (_zoomCenterTime == DateTime.MinValue)
            {
                DateTime start;
                DateTime end;
                this.GetViewStartAndEndTimes(out start, out end);
                _zoomCenterTime = start.AddTicks(this.ViewSpan.Ticks / 2);
            }
            ZoomOut(_zoomCenterTime);
            _zoomCenterTime = DateTime.MinValue;
        }

        /// <summary>
        /// True while the view is narrower than MaximumGraphTimeSpan; with the 13-day default, a
        /// 13-day view disables ZoomOutCommand.
        /// </summary>
        private bool CanZoomOut
        {
            get
            {
                DateTime start;
                DateTime end;
                this.GetViewStartAndEndTimes(out start, out end);
                if (end.Subtract(start) < this.MaximumGraphTimeSpan)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Grows the span by 20%, capped at MaximumGraphTimeSpan, adding to each side in proportion
        /// to atTime's position. A centred zoom on a four-hour view adds 48 minutes, 24 on each
        /// side, for 4 h 48 min. With the span already at the cap, amount is 0 and the view stays
        /// put.
        /// </summary>
        private void ZoomOut(DateTime atTime)
        {
            DateTime viewStart;
            DateTime viewEnd;
            TimeSpan viewSpan = GetViewStartAndEndTimes(out viewStart, out viewEnd);
            long newSpan = viewSpan.Ticks + Convert.ToInt64(viewSpan.Ticks * .2);
            if (newSpan > MaximumGraphTimeSpan.Ticks)
            {
                newSpan = this.MaximumGraphTimeSpan.Ticks;
            }
            long amount = newSpan-viewSpan.Ticks;
            double percentage = Convert.ToDouble(atTime.Subtract(viewStart).Ticks) / Convert.ToDouble(viewSpan.Ticks);
            long frontAppend = Convert.ToInt64(percentage * Convert.ToDouble(amount));
            long backAppend = amount - frontAppend;
            SetViewStartAndEndTimes(viewStart.AddTicks(-1*frontAppend), viewEnd.AddTicks(backAppend));
            CheckVideoBlockStatus();
        }

        /// <summary>
        /// Moves the centre back by PageMovePercentage percent of ViewSpan with no lower limit; the
        /// ViewTime callback then requests any missing blocks.
        /// </summary>
        private void PreviousPage()
        {
            long amount = Convert.ToInt64(ViewSpan.Ticks * (this.PageMovePercentage / 100.0));
            ViewTime = ViewTime.AddTicks(-1 * amount);
        }

        /// <summary>
        /// Returns true unconditionally, so backward paging is never disabled.
        /// </summary>
        private bool CanPreviousPage
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Moves forward by the same amount but no further than putting the view's end at the
        /// current UTC time: with a one-day span the step is 4.8 hours, and if the end is 1 hour
        /// before now the step is cut to 1 hour. If the end is already past now, the step is
        /// negative and the view moves back to end at now.
        /// </summary>
        private void NextPage()
        {
            long amount = Convert.ToInt64(ViewSpan.Ticks * (this.PageMovePercentage / 100.0));
            if (amount > DateTime.UtcNow.Ticks - ViewTime.AddTicks(this.ViewSpan.Ticks / 2).Ticks)
            {
                amount = DateTime.UtcNow.Ticks - ViewTime.AddTicks(this.ViewSpan.Ticks / 2).Ticks;
            }
            ViewTime = ViewTime.AddTicks(amount);
        }
        /// <summary>
        /// True while the view's end, floored to 15 minutes, is before the current 15-minute block.
        /// </summary>
        private bool CanNextPage
        {
            get
            {
                DateTime start;
                DateTime end;
                GetViewStartAndEndTimes(out start,out end);
                return this.Get15MinuteBlock(end) < this.Get15MinuteBlock(DateTime.UtcNow);
            }
        }
        /// <summary>
        /// Starts panning from the time under the pointer and marks the event handled; presses
        /// outside the graph are left unhandled.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            if(_viewGraphBounds.Contains(e.GetPosition(this)))
            {
                this._dragDownClick = this.FindTimeFromPoint(e.GetPosition(this));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ends a pan, requests missing blocks for the final view and marks the release handled; a
        /// release with no pan running is left unhandled.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            if (this._dragDownClick != DateTime.MinValue)
            {
                _dragDownClick = DateTime.MinValue;
                CheckVideoBlockStatus();
                e.Handled = true;
            }
        }
        #endregion

        #region SelectionChanged event
        //Create a custom routed event by first registering a RoutedEventID
        //This event uses the bubbling routing strategy
        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryGraph));

        //This provides CLR accessors for the event
        public event RoutedEventHandler SelectionChanged
        {
            add { this.AddHandler(SelectionChangedEvent, value); }
            remove { this.RemoveHandler(SelectionChangedEvent, value); }
        }

        //This method raises the SelectionChanged event
        protected virtual void OnSelectionChanged()
        {
            // Outside a drag, recounts frames for the committed range; within SelectionMax it
            // copies the range into the active edges and derives IsSelection from them, while an
            // over-limit range sets IsSelectionMaxed and zero SelectedFrames and keeps the active
            // edges. SelectionChanged is raised in every case, including during drags.
            if (!IsActivelySelecting)
            {
                long frames = GetTotalFrameCount(this.SelectionStartTime, this.SelectionEndTime);
                if (SelectionMax >= frames || SelectionMax < 0)
                {
                    SetIsSelectionMaxedProperty(false);
                    SetSelectedFramesProperty(frames);
                    SetActiveSelectionStartTimeProperty(this.SelectionStartTime);
                    SetActiveSelectionEndTimeProperty(this.SelectionEndTime);
                    SetIsSelectionProperty(ActiveSelectionEndTime != DateTime.MinValue 
                        && ActiveSelectionStartTime != DateTime.MinValue);
                }
                else
                {
                    SetIsSelectionMaxedProperty(true);
                    SetSelectedFramesProperty(0);
                }
            }
            // Raised with this graph as source and bubbles up the element tree.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(HistoryGraph.SelectionChangedEvent, this);
            RaiseEvent(newEventArgs);
        } 

        #endregion

        /// <summary>
        /// Carries parallel lists: StartTimes[i] and EndTimes[i] are the starts of the first and
        /// last absent 15-minute blocks of one run, so the run covers up to EndTimes[i] plus 15
        /// minutes. The lists are kept as passed, not copied.
        /// </summary>
        public class VideoBlockRequestEventArgs : RoutedEventArgs
        {
            private List<DateTime> _startTimes;
            private List<DateTime> _endTimes;

            public VideoBlockRequestEventArgs(RoutedEvent routedEvent, object source,
                List<DateTime> startTimes, List<DateTime> endTimes)
                : base(routedEvent, source)
            {
                _startTimes = startTimes;
                _endTimes = endTimes;
            }
            public List<DateTime> StartTimes{ get{return _startTimes;} }
            public List<DateTime> EndTimes{ get{return _endTimes;} }
        }

        /// <summary>
        /// Frame counts for one 15-minute block, plus height fractions that stack the categories
        /// for drawing. The scale, MaxFrameCount, is static, so it is shared by all blocks of all
        /// graphs; it grows through SetValues and is reset to 0 by ClearRecordBlocksGUI.
        /// </summary>
        private class RecordBlock
        {
            private int _totalFrames;
            private int _motionFrames;
            private int _alarmFrames;
            private int _eventFrames;
            /// <summary>
            /// Largest total seen by any RecordBlock since the last reset; the divisor for every
            /// height fraction.
            /// </summary>
            private static double _maxFrameCount;

            static RecordBlock()
            {
                _maxFrameCount = 0;
            }
            public RecordBlock(int totalFrames, int motionFrames, int alarmFrames, int eventFrames)
            {
                SetValues(totalFrames, motionFrames, alarmFrames, eventFrames);
            }
            public void SetValues(int totalFrames, int motionFrames, int alarmFrames, int eventFrames)
            {
                _totalFrames = totalFrames;
                _motionFrames = motionFrames;
                _alarmFrames = alarmFrames;
                _eventFrames = eventFrames;
                // Raises the shared maximum but never lowers it, so replacing a large block with a
                // smaller one keeps the old scale.
                if (_totalFrames > MaxFrameCount)
                {
                    MaxFrameCount = _totalFrames;
                }
            }
            public double TotalFrames { get { return Convert.ToDouble(_totalFrames); } }
            public double MotionFrames { get { return Convert.ToDouble(_motionFrames); } }
            public double AlarmFrames { get { return Convert.ToDouble(_alarmFrames); } }
            public double EventFrames { get { return Convert.ToDouble(_eventFrames); } }
            /// <summary>
            /// Frames in no other category, floored at 0 when the category counts exceed the total;
            /// GetPathYLocation uses it only to decide whether the free-run layer is nonempty.
            /// </summary>
            public double FreeRunOnlyFrames { get { return Convert.ToDouble((_totalFrames - _motionFrames - _eventFrames - _alarmFrames)<0?0:_totalFrames - _motionFrames - _eventFrames - _alarmFrames); } }
            /// <summary>
            /// Cumulative fractions of MaxFrameCount: the alarm layer's top is the whole total, and
            /// each lower layer subtracts the categories above it. A block of 800 total with 100
            /// alarm, 200 event and 300 motion, against a maximum of 1000, gives 0.8, 0.7, 0.5 and
            /// 0.2.
            /// </summary>
            public double AlarmFrameHeightPercentage { get { return this.TotalFrames / MaxFrameCount; } }
            public double EventFrameHeightPercentage { get { return (this.TotalFrames - this.AlarmFrames) / MaxFrameCount; } }
            public double MotionFrameHeightPercentage { get { return (this.TotalFrames - this.AlarmFrames - this.EventFrames) / MaxFrameCount; } }
            public double FreeRunFrameHeightPercentage { get { return (this.TotalFrames - this.AlarmFrames - this.EventFrames - this.MotionFrames) / MaxFrameCount; } }
            public static double MaxFrameCount
            {
                get
                {
                    return _maxFrameCount;
                }
                set
                {
                    _maxFrameCount = value;
                }
            }
        }
    }
}
