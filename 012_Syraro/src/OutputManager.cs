using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Windows.Threading;


using Microsoft.Win32;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using ObraNia.Context;
using ObraNia.Sources.UI;
using ObraNia.Sources;

namespace Syraro
{
  /// <summary>
  ///   The output manager object.
  /// </summary>
  public partial class OutputManager : UserControl, IOutputManager, IDisposable
  {
    private ApplicationTaskToolbar _taskBar;
    private List<OutputContentControl> _outputs;
    private OutputContentControl _selectedOutput;
 
    private Dictionary<string, IGenerateDefaultContent> _requiredOutputs;

    private OutputTab _preActivatedSelectedTab; // used to determine whether we need to preactivate a child window before the output control is selected
    private System.Windows.WindowState _lastNonMinimizedState = System.Windows.WindowState.Normal;

    /// <summary>
    /// Initializes a new instance of the <see cref="OutputManager"/> class.
    /// </summary>
    public OutputManager()
    {
      InitializeComponent();
      _taskBar = new ApplicationTaskToolbar();
      _taskBar.HorizontalAlignment = HorizontalAlignment.Stretch;
      _taskBar.VerticalAlignment = VerticalAlignment.Stretch;
      _taskBar.Margin = new Thickness(4, 0, 4, 0);
      _outputs = new List<OutputContentControl>();
    }

    /// <summary>
    /// Gets the taskbar object.
    /// </summary>
    internal ApplicationTaskToolbar TaskBar
    {
      get { return _taskBar; }
      set { _taskBar = value; }
    }

    /// <summary>
    /// Gets the FullScreen RenderPanelOutputContent window, used in SystemEvents_SessionSwitch.
    /// </summary>
    protected IOutputContent FindFullScreenWindow()
    {
      // Returns the first render panel, other than the selected output, whose host is full screen
      // in a floating Window, or null when none exists.
      IOutputContent retval = null;
      foreach (var content in Outputs)
      {
        if (content is RenderPanelOutputContent)
        {
          // The selected output is excluded, so a full-screen window that is already selected is
          // never returned.
          if (!Object.ReferenceEquals(content, SelectedOutput))
          {
            OutputContentControl container = GetHostControl(content as System.Windows.DependencyObject);
            if ((container == null) || !container.IsFullScreen || !(container.DockingHost is System.Windows.Window))
              continue;
            retval = (content as RenderPanelOutputContent);
            break;
          }
        }
      }
      return retval;
    }

    private void SystemEvents_SessionSwitch(object sender, Microsoft.Win32.SessionSwitchEventArgs e)
    {
      // Session switch notifications arrive on a system thread, so the handler re-enters itself
      // synchronously on the UI dispatcher before touching any control.
      if (!(this.Dispatcher.CheckAccess()))
      {
        this.Dispatcher.Invoke(new Microsoft.Win32.SessionSwitchEventHandler(this.SystemEvents_SessionSwitch), new object[] { sender, e });
        return;
      }
      // Only an unlock triggers the refresh; a lock and every other switch reason return without
      // changes.
      switch (e.Reason)
      {
        case Microsoft.Win32.SessionSwitchReason.SessionLock:
          return;
        case Microsoft.Win32.SessionSwitchReason.SessionUnlock:
          break;
        default:
          return;
      }

      foreach (var content in Outputs)
      {
        if (content is RenderPanelOutputContent)
        {
          // Only the selected output and outputs shown full screen in their own floating Window
          // are refreshed; other render panels, including unselected tabs, are skipped.
          if (!Object.ReferenceEquals(content, this.SelectedOutput))
          {
            OutputContentControl container = GetHostControl(content as System.Windows.DependencyObject);
            if ((container == null) || !container.IsFullScreen || !(container.DockingHost is System.Windows.Window))
              continue;
          }

          RenderPanelOutputContent outputContent = content as RenderPanelOutputContent;
          RenderGroup renderGroup = outputContent.RenderGroup;
          // An empty group has no video to restore, so it is skipped.
          if (renderGroup.Items.Count == 0)
          {
            continue;
          }

          ISeekableSource seekable = renderGroup.GetSeekableSource();

          // A source that is exporting is left alone, since stopping and reseeking it here would
          // interrupt the export.
          if ((seekable == null) || !seekable.IsExporting)
          {
            // Without a seekable source these defaults are never used; with one they are
            // overwritten by the source's own position, rate and running state before it is
            // stopped.
            TimeSpan position = TimeSpan.Zero;
            Double rate = 1.0;
            bool running = false;
            if (seekable != null)
            {
              position = seekable.CurrentPosition;
              rate = seekable.Rate;
              running = seekable.IsRunning;
              // The source is stopped before the group is swapped, and its captured position and
              // rate are restored afterwards; Play resumes at the saved rate, otherwise the source
              // is left paused.
              seekable.Stop();
            }

            // Assigning a fresh RenderGroup and then the original one forces the panel to see a
            // real change and rebuild its video after unlock; assigning the same group once could
            // be ignored as no change. The temporary group reuses the old Layout so the panel
            // keeps its arrangement in between.
            outputContent.RenderGroup = new RenderGroup(renderGroup.Layout);
            outputContent.RenderGroup = renderGroup;
            if (seekable != null)
            {
              // The position must be set again after the group is reassigned, because rebuilding
              // the panel happens with the source stopped.
              seekable.SetCurrentPositionFinal(position);
              if (running)
                seekable.Play(rate);
              else
                seekable.Pause();
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets a value indicating the content host for the specified visual element.
    /// </summary>
    public static OutputContentControl GetHostControl(DependencyObject o)
    {
      // Walks the logical tree upward, so content inside a tab or a floating window is found
      // through its logical parents; returns null when no OutputContentControl is an ancestor.
      while (o != null)
      {
        if (o is OutputContentControl)
        {
          return (o as OutputContentControl);
        }

        o = System.Windows.LogicalTreeHelper.GetParent(o);
      }

      return null;
    }

    /// <summary>
    ///   Registers a required output type and a content generator to the manager.
    /// </summary>
    /// <param name="type">The required type of output.</param>
    /// <param name="contentGenerator">
    ///   The delegate method that will generate the default content in the event the required content is not available.
    /// </param>
    public void RegisterRequiredType(string type, IGenerateDefaultContent contentGenerator)
    {
      // The table of required types is created on first registration, so it stays null until a
      // type is registered.
      if (_requiredOutputs == null)
      {
        _requiredOutputs = new Dictionary<string, IGenerateDefaultContent>();
      }

      // Registering a type twice replaces the earlier generator; a null generator keeps the type
      // registered, but nothing is generated for it.
      if (_requiredOutputs.ContainsKey(type))
      {
        _requiredOutputs[type] = contentGenerator;
      }
      else
      {
        _requiredOutputs.Add(type, contentGenerator);
      }
    }

    /// <summary>
    /// Sets the output content text.
    /// </summary>
    /// <remarks>This ensures that the text in the output as well as all redundant information is updated.</remarks>
    /// <param name="content">The output content.</param>
    /// <param name="text">The text.</param>
    public static void SetOutputContentText(IOutputContent content, string text)
    {
      // A null content is ignored.
      if (content == null)
      {
        return;
      }

      // Use the parent visual
      OutputContentControl cc = null;
      // The host is looked for first by walking the visual tree upward from the content, on the
      // content's own dispatcher thread when the caller is on another thread.
      DependencyObject dependencyObject = content as DependencyObject;
      if (dependencyObject != null)
      {
        if (dependencyObject.CheckAccess())
        {
          for (; dependencyObject != null; dependencyObject = VisualTreeHelper.GetParent(dependencyObject))
          {
            if (dependencyObject is OutputContentControl)
            {
              cc = dependencyObject as OutputContentControl;
              break;
            }
          }
        }
        else
        {
          // The walk is run synchronously at Send priority on the owner thread, because visual
          // tree access from another thread throws.
          cc = dependencyObject.Dispatcher.Invoke(DispatcherPriority.Send, new DispatcherOperationCallback(target =>
            {
              for (DependencyObject o = target as DependencyObject; o != null; o = VisualTreeHelper.GetParent(o))
              {
                if (o is OutputContentControl)
                {
                  return o;
                }
              }

              return null;
            }), dependencyObject) as OutputContentControl;
        }
      }

      // Try to find the content UI through the context
      if (cc == null)
      {
        // Use the current application window only
        Application application = Application.Current;
        if (application != null)
        {
          foreach (System.Windows.Window window in application.Windows)
          {
            // Each window may belong to a different dispatcher, so the search runs on that
            // window's own thread.
            if (window.CheckAccess())
            {
              cc = FindContentControl(window, content);
              if (cc != null)
              {
                break;
              }
            }
            else
            {
              cc = window.Dispatcher.Invoke(
  DispatcherPriority.Send,
  new DispatcherOperationCallback(
    target =>
    {
      // The window and content travel as one object array; an array of any other length yields no
      // result.
      object[] args = target as object[];
      if (args == null)
      {
        return null;
      }

      if (args.Length != 2)
      {
        return null;
      }

      System.Windows.Window targetWindow = args[0] as System.Windows.Window;
      IOutputContent targetContent = args[1] as IOutputContent;
      return FindContentControl(targetWindow, targetContent);
    }), new object[] { window, content }) as OutputContentControl;
              if (cc != null)
              {
                break;
              }
            }
          }
        }
      }

      // Once a host is found, the content text, the host header and the title or header of its
      // docking host are all set, so tab captions and window titles stay in step with the content.
      if (cc != null)
      {
        if (cc.CheckAccess())
        {
          content.Text = text;
          cc.Header = text;
          object dockingHost = cc.DockingHost;
          if (dockingHost is System.Windows.Window)
          {
            (dockingHost as System.Windows.Window).Title = text;
          }
          else if (dockingHost is HeaderedContentControl)
          {
            (dockingHost as HeaderedContentControl).Header = text;
          }
          else if (dockingHost is HeaderedItemsControl)
          {
            (dockingHost as HeaderedItemsControl).Header = text;
          }
        }
        else
        {
          cc.Dispatcher.Invoke(
            DispatcherPriority.Send,
            new DispatcherOperationCallback(
              target =>
              {
                object[] args = target as object[];
                if (args == null)
                {
                  return null;
                }

                // The argument array order is content, control, text; a different length skips the
                // update.
                if (args.Length != 3)
                {
                  return null;
                }

                string newText = args[2] as string;
                IOutputContent outputContent = args[0] as IOutputContent;
                if (outputContent != null)
                {
                  outputContent.Text = newText;
                }

                OutputContentControl ccontrol = args[1] as OutputContentControl;
                if (ccontrol != null)
                {
                  ccontrol.Header = newText;

                  object dockingHost = ccontrol.DockingHost;
                  if (dockingHost is System.Windows.Window)
                  {
                    (dockingHost as System.Windows.Window).Title = newText;
                  }
                  else if (dockingHost is HeaderedContentControl)
                  {
                    (dockingHost as HeaderedContentControl).Header = newText;
                  }
                  else if (dockingHost is HeaderedItemsControl)
                  {
                    (dockingHost as HeaderedItemsControl).Header = newText;
                  }
                }

                return null;
              }), 
            new object[] { content, cc, text });
        }
      }
      else
      {
        if (content is DependencyObject)
        {
          dependencyObject = content as DependencyObject;
          if (dependencyObject.CheckAccess())
          {
            content.Text = text;
          }
          else
          {
            dependencyObject.Dispatcher.Invoke(
              DispatcherPriority.Send, 
              new DispatcherOperationCallback(
                target =>
                {
                  object[] args = target as object[];
                  if (args == null)
                  {
                    return null;
                  }

                  if (args.Length != 2)
                  {
                    return null;
                  }

                  IOutputContent outputContent = args[0] as IOutputContent;
                  string _text = args[1] as string;
                  if (outputContent != null)
                  {
                    outputContent.Text = _text;
                  }

                  return null;
                }), 
              new object[] { content, text });
          }
        }
        else if (content is ISynchronizeInvoke)
        {
          ISynchronizeInvoke synchronizeInvoke = content as ISynchronizeInvoke;
          if (synchronizeInvoke.InvokeRequired)
          {
            synchronizeInvoke.Invoke(
              new DispatcherOperationCallback(
                target =>
                {
                  object[] args = target as object[];
                  if (args == null)
                  {
                    return null;
                  }

                  if (args.Length != 2)
                  {
                    return null;
                  }

                  IOutputContent outputContent = args[0] as IOutputContent;
                  string _text = args[1] as string;
                  if (outputContent != null)
                  {
                    outputContent.Text = _text;
                  }

                  return null;
                }), 
              new object[] { new object[] { content, text } });
          }
          else
          {
            content.Text = text;
          }
        }
        else
        {
          content.Text = text;
        }
      }
    }

    /// <summary>
    ///   Gets the list of all child outputs.
    /// </summary>
    public IList<IOutputContent> Outputs
    {
      get
      {
        // Builds a new list on every call, so callers can change it without affecting the manager;
        // controls with no main content are left out.
        List<IOutputContent> outputs = new List<IOutputContent>(_outputs.Count);
        IOutputContent output = null;
        foreach (var oc in _outputs)
        {
          output = oc.MainContent;
          if (output != null)
          {
            outputs.Add(output);
          }
        }

        return outputs;
      }
    }

    /// <summary>
    ///   Gets the list of all child dashboards.
    /// </summary>
    public IList<Wizard> Dashboards
    {
      get
      {
        // Builds a new list on every call, leaving out controls with no dashboard.
        List<Wizard> dashboards = new List<Wizard>(_outputs.Count);
        Wizard dashboard = null;
        foreach (var oc in _outputs)
        {
          dashboard = oc.DashboardContent;
          if (dashboard != null)
          {
            dashboards.Add(dashboard);
          }
        }

        return dashboards;
      }
    }

    /// <summary>
    ///   Gets or sets the selected output.
    /// </summary>
    /// <remarks>
    ///   This also activates the window that is associated with the output (whether docked or floating.)
    /// </remarks>
    public IOutputContent SelectedOutput
    {
      get
      {
        if (_selectedOutput != null)
        {
          return _selectedOutput.MainContent;
        }

        return null;
      }
      set
      {
        // Setting a value that is not managed here does nothing; the selection itself follows
        // later from tab selection or window activation events.
        OutputContentControl control = this.FindContentControl(value);
        if (control != null)
        {
          if (control.DockingHost is OutputTab)
          {
            OutputTab tab = control.DockingHost as OutputTab;
            _outputTabs.SelectedItem = tab;
          }
          else if (control.DockingHost is System.Windows.Window)
          {
            System.Windows.Window window = control.DockingHost as System.Windows.Window;
            window.Activate();
          }
        }
      }
    }

    /// <summary>
    ///   Gets or sets the selected dashboard.
    /// </summary>
    /// <remarks>
    ///   This also activates the window that is associated with the output (whether docked or floating.)
    /// </remarks>
    public Wizard SelectedDashboard
    {
      get
      {
        if (_selectedOutput != null)
        {
          return _selectedOutput.DashboardContent;
        }

        return null;
      }
      set
      {
        // Selects the tab or activates the window that hosts this dashboard; a dashboard not
        // managed here is ignored.
        OutputContentControl control = this.FindContentControl(value);
        if (control != null)
        {
          if (control.DockingHost is OutputTab)
          {
            OutputTab tab = control.DockingHost as OutputTab;
            _outputTabs.SelectedItem = tab;
          }
          else if (control.DockingHost is System.Windows.Window)
          {
            System.Windows.Window window = control.DockingHost as System.Windows.Window;
            window.Activate();
          }
        }
      }
    }

    /// <summary>
    /// Selects the first output control that has content of a specified type.
    /// </summary>
    /// <param name="type">The type of content to find.</param>
    /// <returns><c>true</c> if the output was selected, else <c>false</c>.</returns>
    public bool SelectOutput(string type)
    {
      // Uses the first match in _outputs, which is kept most recently used first, so the most
      // recently selected output of that type wins. The type comparison ignores case.
      OutputContentControl control = null;
      IOutputContent output = null;
      foreach (var oc in _outputs)
      {
        output = oc.MainContent;
        if (output != null)
        {
          if (String.Compare(type, output.Type, true) == 0)
          {
            control = oc;
            break;
          }
        }
      }

      if (control != null)
      {
        SetSelection(control);
      }
      // Returns false when no output has main content of that type.
      return control != null;
    }

    /// <summary>
    /// Selects the output control that has this content only.
    /// </summary>
    /// <param name="content">The content to find.</param>
    public void SelectOutput(IOutputContent content)
    {
      // The match is by reference, not by type; content not managed here is ignored.
      OutputContentControl control = null;
      IOutputContent output = null;
      foreach (var oc in _outputs)
      {
        output = oc.MainContent;
        if (Object.ReferenceEquals(output, content))
        {
          control = oc;
          break;
        }
      }

      if (control != null)
      {
        SetSelection(control);
      }
    }
    /// <summary>
    ///   Sets the current, active output of the output window.
    /// </summary>
    /// <param name="content">The content to display.</param>
    /// <seealso cref="IOutputContext.Content"/>
    public bool SetOutput(IOutputContent content)
    {
      // The default placement opens the content as a new first tab.
      return SetOutput(content, SetOutputType.First);
    }

    /// <summary>
    ///   Sets the current, active output of the output window.
    /// </summary>
    /// <param name="content">The content to display.</param>
    /// <param name="type">Specifies how the window will be displayed.</param>
    /// <seealso cref="IOutputContext.Content"/>
    public bool SetOutput(IOutputContent content, SetOutputType type)
    {
      // Null content is rejected with false.
      if (content == null)
      {
        return false;
      }

      IOutputContent selected = this.SelectedOutput;
      OutputContentControl control = FindContentControl(content);
      // Content that is already hosted is first taken out of its current tab or window, so the
      // same content is never shown in two hosts.
      if (control != null)
      {
        if (control.DockingHost is OutputTab)
        {
          // Replacing the selected content with itself is a no-op that still reports success.
          if (type == SetOutputType.Replace && Object.ReferenceEquals(content, selected))
          {
            // If we're being told to replace the current output, then no need to do anything
            return true;
          }

          OutputTab source = control.DockingHost as OutputTab;
          Detach(source);
          _outputTabs.Items.Remove(source);
        }
        else if (control.DockingHost is System.Windows.Window)
        {
          // Content already floating in a Window stays where it is when Float is requested.
          if (type == SetOutputType.Float)
          {
            // If we're being told to create a new floating window, then no need to do anything
            return true;
          }

          System.Windows.Window source = control.DockingHost as System.Windows.Window;
          Detach(source);
          source.Close();
        }
      }

      // The tick count only makes the element Name unique; two calls within one tick would produce
      // the same name.
      long noise = DateTime.UtcNow.Ticks;

      // Replace reuses the control of the previously selected output; it returns false if nothing
      // was selected or the old content refuses to be disposed.
      if (type == SetOutputType.Replace)
      {
        return SetOutput(content, selected);
      }
      else if (type == SetOutputType.Float)
      {
        EnsureRequiredOutput();
        System.Windows.Window window = new System.Windows.Window();
        window.WindowStartupLocation = WindowStartupLocation.Manual;
        // The new window opens at the mouse position, converted from this control's coordinates to
        // screen coordinates.
        System.Windows.Point location = PointToScreen(Mouse.PrimaryDevice.GetPosition(this));
        window.Left = location.X;
        window.Top = location.Y;
        window.Name = String.Format("OutputWindow_{0}", noise);
        // An existing control keeps its current size in the new window; new content gets a fresh
        // control and a window sized to its content.
        if (control != null)
        {
          window.Width = control.ActualWidth;
          window.Height = control.ActualHeight;
        }
        else
        {
          window.SizeToContent = SizeToContent.WidthAndHeight;
          control = new OutputContentControl();
          Attach(control, content);
        }
        window.Icon = App.IntegralApplication.MainPage.Icon;
        Attach(window, control);
        window.Show();
        window.Activate();
      }
      else
      {
        OutputTab tab = new OutputTab();
        tab.Name = String.Format("OutputTab_{0}", noise);
        // The tear-off rule for Live tabs comes from the local configuration, not from this
        // manager's AllowTearOff value.
        if (content.Type == PrimaryNavigationContextProvider.KEY_Live)
          //Live tabs may be opened in 2 situations:
          //1. NOT booted in remote mode. ok.
          //2. Remote mode and RestrictCameras is true, meaning that we are able to see local cameras.
          //In both cases, AllowTearOff property shouldn't be overridden and its value is retrieved by the following
          //statement:
          tab.AllowTearOff = !LocalCache.Instance.Configurations.BWRemoteMode || LocalCache.Instance.Configurations.BWRestrictCameras;
        else
          tab.AllowTearOff = this.AllowTearOff;

        if (control == null)
        {
          control = new OutputContentControl();
          Attach(control, content);
        }

        Attach(tab, control);

        // Before and After are relative to the tab that is currently selected.
        int index = _outputTabs.SelectedIndex;
        switch (type)
        {
          case SetOutputType.First:
            {
              _outputTabs.Items.Insert(0, tab);
              break;
            }
          case SetOutputType.Last:
            {
              _outputTabs.Items.Add(tab);
              break;
            }
          case SetOutputType.Before:
            {
              // The tab takes the selected tab's index, or goes first when none is selected.
              _outputTabs.Items.Insert(Math.Max(0, index), tab);
              break;
            }
          case SetOutputType.After:
            {
              // After the last tab Add is used; with no selection index is -1, so the tab goes
              // first.
              if (index == _outputTabs.Items.Count - 1)
              {
                _outputTabs.Items.Add(tab);
              }
              else
              {
                _outputTabs.Items.Insert(index + 1, tab);
              }
              
              break;
            }
          default:
            _outputTabs.Items.Insert(0, tab);
            break;
        }

        // Selecting the new tab raises SelectionChanged, which makes it the selected output.
        _outputTabs.SelectedItem = tab;

        // in case the user had minimized the main UI, set it to the previously used state
        System.Windows.Window window = GetParentWindow();
        // A restored main window returns to the last state that was not Minimized, for example
        // Maximized rather than always Normal.
        if (window != null && window.WindowState == System.Windows.WindowState.Minimized)
          window.WindowState = _lastNonMinimizedState;
      }

      // Runs after the new output is placed, so a required type already satisfied by this content
      // does not get a default output too.
      EnsureRequiredOutput();
      return true;
    }

    /// <summary>
    /// Attaches the view to a floating window.
    /// </summary>
    /// <param name="win">The window object.</param>
    /// <param name="content">The IOutputContent object from the original context.</param>
    /// <param name="control">OutputContentControl object from the original context.</param>
    public void SetOutput(System.Windows.Window win, IOutputContent content, OutputContentControl control)
    {
      // Used when a control is torn off into a Window created elsewhere; the content is attached
      // to the control first so the window title can be taken from it.
      Attach(control, content);
      Attach(win, control);
      win.Show();
      win.Activate();
    }

    /// <summary>
    ///   Sets the current, active output of the output window and 
    ///   replaces the content being managed.
    /// </summary>
    /// <param name="newContent">The content to display.</param>
    /// <param name="contentToReplace">
    ///   The content to replace or <b>null</b> if there is no
    ///   content to replace [any empty managed working space will be re-used.]
    /// </param>
    /// <seealso cref="IOutputContext.Content"/>
    public bool SetOutput(IOutputContent newContent, IOutputContent contentToReplace)
    {
      if (newContent == null)
      {
        return false;
      }

      // A null contentToReplace matches a control whose MainContent is null, so an empty managed
      // control is reused; otherwise the content must be one of ours.
      OutputContentControl control = FindContentControl(contentToReplace);
      if (control == null)
      {
        // Didn't find one of ours.
        return false;
      }

      if (contentToReplace != null)
      {
        // Content that cannot be disposed blocks the replacement and the method returns false with
        // nothing changed.
        if (!contentToReplace.CanDispose)
        {
          return false;
        }
      }

      bool different = true;
      if (newContent != null && contentToReplace != null)
      {
        // Required outputs are checked again only when the type changes; the same type keeps any
        // requirement met by this control.
        different = newContent.Type != contentToReplace.Type;
      }

      //We don't want to dispose, simpler to leave disposure to garbage collector, 
      //because App Manager tracks output tabs and disposing disposes the control 
      //that AppManager trackes.
      DetachContent(control, different); 
      if (contentToReplace != null)
      {
        contentToReplace.Dispose();
      }

      // The new content takes the same control, keeping its tab or window, its position in
      // _outputs and its dashboard.
      Attach(control, newContent);
      return true;
    }

    /// <summary>
    ///   Sets the current, active dashboard of the output window.
    /// </summary>
    /// <param name="wizard">The dashboard to set.</param>
    /// <seealso cref="IOutputContext.DashboardContent"/>
    public bool SetDashboard(Wizard wizard)
    {
      return SetDashboard(wizard, this.SelectedOutput);
    }

    /// <summary>
    ///   Sets the current, active dashboard of the output window.
    /// </summary>
    /// <param name="wizard">The dashboard to set.</param>
    /// <param name="output">The content control to specify which output window to add the dashboard.</param>
    /// <seealso cref="IOutputContext.DashboardContent"/>
    public bool SetDashboard(Wizard wizard, IOutputContent output)
    {
      // Returns false when the output is not managed here or its current dashboard refuses to
      // close; a null wizard clears the dashboard.
      OutputContentControl control = FindContentControl(output);
      if (control != null)
      {
        Wizard contentToReplace = control.DashboardContent;
        if (contentToReplace != null)
        {
          if (!contentToReplace.CanClose())
          {
            return false;
          }
        }

        DetachDashboard(control, true);
        Attach(control, wizard);
        return true;
      }

      // Didn't find one of ours.
      return false;
    }

    /// <summary>
    ///   Removes the current, active output of the output window and evaluates for empty requirements.
    /// </summary>
    /// <returns>The content that was set as the output in the window.</returns>
    public IOutputContent RemoveOutput()
    {
      return RemoveOutput(this.SelectedOutput);
    }

    /// <summary>
    ///   Removes the current, active output of the output window and evaluates for empty requirements.
    /// </summary>
    /// <returns>The content that was set as the output in the window.</returns>
    public IOutputContent RemoveOutput(IOutputContent content)
    {
      OutputContentControl control = FindContentControl(content);
      if (control != null)
      {
        // The control stays in its tab or window with no main content, and required outputs are
        // checked again.
        return DetachContent(control, true);
      }

      return content;
    }

    /// <summary>
    ///   Closes all temp render output.
    /// </summary>
    public void CloseTempOutput()
    {
      // Only the first temporary render output found is closed per call.
      OutputContentControl control = FindTempContentControl();
      if (control != null)
      {
        // The tab is removed before the content is detached, so a required output generated during
        // detach is not placed next to a tab about to disappear.
        if (control.CanDispose)
        {
          if (control.DockingHost is OutputTab)
          {
            OutputTab source = control.DockingHost as OutputTab;
            Detach(source);
            _outputTabs.Items.Remove(source);
          }

          IOutputContent content = DetachContent(control, true);
          if (content != null)
          {
            content.Dispose();
          }

          control.Dispose();
        }

        // After a temporary output goes, selection returns to a full-screen floating render window
        // if one exists; this runs even when the temporary output could not be disposed.
        IOutputContent fullScreen = FindFullScreenWindow();
        if (fullScreen != null)
          SelectedOutput = fullScreen;
      }
    }
    /// <summary>
    ///   Removes and closes the current, active output of the output window.
    /// </summary>
    /// <returns><c>true</c> if the file was closed.</returns>
    public bool CloseOutput()
    {
      return CloseOutput(this.SelectedOutput);
    }

    /// <summary>
    ///   Removes and closes the current, active output of the output window.
    /// </summary>
    /// <returns><c>true</c> if the file was closed.</returns>
    public bool CloseOutput(IOutputContent content)
    {
      string type = null;
      OutputContentControl control = FindContentControl(content);
      if (control != null)
      {
        // The host is removed first so the control leaves _outputs, then the content and dashboard
        // are detached and disposed; a dashboard still running is closed.
        if (control.CanDispose)
        {
          if (control.DockingHost is OutputTab)
          {
            OutputTab source = control.DockingHost as OutputTab;
            Detach(source);
            _outputTabs.Items.Remove(source);
          }
          else if (control.DockingHost is System.Windows.Window)
          {
            System.Windows.Window source = control.DockingHost as System.Windows.Window;
            Detach(source);
            source.Close();
          }

          IOutputContent outputContent = DetachContent(control, true);
          if (outputContent != null)
          {
            type = outputContent.Type;
            outputContent.Dispose();
          }

          Wizard wizard = DetachDashboard(control, true);
          if (wizard != null && wizard.IsRunning)
          {
            wizard.Close();
          }

          control.Dispose();
          return true;
        }
        else
        {
          // Content that cannot be disposed leaves everything in place.
          return false;
        }
      }

      // These selection steps run only when the content was not found, because every found case
      // returns earlier; in that case type is still null.
      if (!String.IsNullOrEmpty(type))
      {
        // Switch to a necessary window
        SelectOutput(type);
      }
      else if (_outputs.Count > 0)
      {
        // Switch to any window
        SetSelection(_outputs[0]);
      }
      else
      {
        EnsureRequiredOutput();
      }

      return true;
    }

    /// <summary>
    ///   Removes the current, active dashboard of the output window.
    /// </summary>
    /// <returns>The content that was set as the output in the window.</returns>
    public Wizard RemoveDashboard()
    {
      return RemoveDashboard(this.SelectedDashboard);
    }

    /// <summary>
    ///   Removes the current, active dashboard of the output window.
    /// </summary>
    /// <returns>The content that was set as the dashboard in the window.</returns>
    public Wizard RemoveDashboard(Wizard wizard)
    {
      if (wizard != null)
      {
        OutputContentControl control = FindContentControl(wizard);
        if (control != null)
        {
          // Unlike closing, removal keeps the dashboard object usable and does not close it.
          return DetachDashboard(control, false);
        }
      }

      return null;
    }

    /// <summary>
    ///   Closes the current, active wizard in the output window.
    /// </summary>
    /// <returns><c>true</c> if the wizard was closed.</returns>
    public bool CloseDashboard()
    {
      return CloseDashboard(this.SelectedDashboard);
    }

    /// <summary>
    ///   Closes the current, active wizard in the output window.
    /// </summary>
    /// <returns><c>true</c> if the wizard was closed.</returns>
    public bool CloseDashboard(Wizard wizard)
    {
      if (wizard != null)
      {
        OutputContentControl control = FindContentControl(wizard);
        if (control != null)
        {
          // If the wizard refuses to close, nothing is detached and false is returned; a wizard
          // not managed here is reported as closed.
          if (wizard.CanClose())
          {
            Wizard toClose = DetachDashboard(control, true);
            if (toClose != null && toClose.IsRunning)
            {
              toClose.Close();
            }
          }
          else
          {
            //Close operation was canceled.
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    ///   Retrieves the owner output of the specified wizard.
    /// </summary>
    /// <returns>The owner output of this wizard.</returns>
    public IOutputContent GetOutput(Wizard wizard)
    {
      OutputContentControl control = FindContentControl(wizard);
      if (control != null)
      {
        return control.MainContent;
      }

      return null;
    }

    /// <summary>
    ///   Retrieves the owner wizard of the specified output.
    /// </summary>
    /// <returns>The owner wizard of this output.</returns>
    public Wizard GetDashboard(IOutputContent content)
    {
      OutputContentControl control = FindContentControl(content);
      if (control != null)
      {
        return control.DashboardContent;
      }

      return null;
    }

    /// <summary>
    ///   Retrieves an object by a string id [that is associated with this wizard.]
    /// </summary>
    /// <param name="wizard">The wizard to search on.</param>
    /// <param name="key">The string identity to search for.</param>
    /// <returns></returns>
    public object GetContentData(Wizard wizard, string key)
    {
      object retVal = null;
      OutputContentControl control = FindContentControl(wizard);
      if (control != null)
      {
        retVal = control.GetContentData(key);
      }

      return retVal;
    }
    
    /// <summary>
    ///   Stores an object by a string id [that is associated with this wizard.]
    /// </summary>
    /// <param name="wizard">The wizard to search on.</param>
    /// <param name="key">The string identity to store under.</param>
    /// <returns></returns>
    public bool SetContentData(Wizard wizard, string key, object value)
    {
      bool retVal = false;
      OutputContentControl control = FindContentControl(wizard);
      if (control != null)
      {
        retVal = control.SetContentData(key, value);
      }

      return retVal;
    }

    /// <summary>
    ///   Determines whether an object is stored by a string id [that is associated with this wizard.]
    /// </summary>
    /// <param name="wizard">The wizard to search on.</param>
    /// <param name="key">The string identity to search for.</param>
    /// <returns></returns>
    public bool IsContentData(Wizard wizard, string key)
    {
      bool retVal = false;
      OutputContentControl control = FindContentControl(wizard);
      if (control != null)
      {
        retVal = control.IsContentData(key);
      }

      return retVal;
    }

    /// <summary>
    /// Depth-first search of the visual tree for the control holding this exact content; the search
    /// stops descending at each OutputContentControl, so nested controls are not searched.
    /// </summary>
    private static OutputContentControl FindContentControl(DependencyObject o, IOutputContent cnt)
    {
      if (o == null)
      {
        return null;
      }

      if (cnt == null)
      {
        return null;
      }

      OutputContentControl control = o as OutputContentControl;
      if (control == null)
      {
        int count = 0;
        // The child count is read again on each pass, so the loop uses the current number of
        // children.
        while (count < VisualTreeHelper.GetChildrenCount(o))
        {
          control = FindContentControl(VisualTreeHelper.GetChild(o, count++), cnt);
          if (control != null)
          {
            return control;
          }
        }
      }
      else if (Object.ReferenceEquals(control.MainContent, cnt))
      {
        return control;
      }

      return null;
    }

    private OutputContentControl FindTempContentControl()
    {
      foreach (OutputContentControl cc in _outputs)
      {
        if (cc.MainContent is TempRenderPanelOutputContent)
        {
          return cc;
        }
      }

      return null;
    }

    private OutputContentControl FindContentControl(IOutputContent content)
    {
      foreach (OutputContentControl cc in _outputs)
      {
        if (Object.ReferenceEquals(cc.MainContent, content))
        {
          return cc;
        }
      }

      return null;
    }

    private OutputContentControl FindContentControl(Wizard wizard)
    {
      foreach (OutputContentControl cc in _outputs)
      {
        if (Object.ReferenceEquals(cc.DashboardContent, wizard))
        {
          return cc;
        }
      }

      return null;
    }

    /// <summary>
    /// Subscribes the manager to the child's context and status events; every handler added here
    /// must be removed in DetachContent, or the manager keeps receiving events from old content.
    /// </summary>
    private void Attach(OutputContentControl host, IOutputContent child)
    {
      if (host != null)
      {
        host.MainContent = child;
        if (child is IGenerateContext)
        {

          IGenerateContext generator = child as IGenerateContext;
          generator.ContextChanged += new EventHandler(OutputContext_Changed);
          generator.SelectedContextChanged += new EventHandler(OutputContext_SelectionChanged);
        }
        if (child is IGenerateStatus)
        {
          IGenerateStatus generator = child as IGenerateStatus;
          generator.Status += new EventHandler<StatusEventArgs>(Output_Status);
          generator.StatusComplete += new EventHandler(Output_StatusComplete);
        }
        if (child != null)
        {
          // Newly attached content is made visible; UpdateOutputVisiblilty later hides it if its
          // host is not selected or is minimized.
          child.IsVisible = true;
        }

        OnOutputChanged();
      }
    }

    private void Attach(OutputContentControl host, Wizard child)
    {
      if (host != null)
      {
        if (child is IGenerateContext)
        {
          IGenerateContext generator = child as IGenerateContext;
          generator.ContextChanged += new EventHandler(OutputContext_Changed);
          generator.SelectedContextChanged += new EventHandler(OutputContext_SelectionChanged);
        }
        if (child is IGenerateStatus)
        {
          IGenerateStatus generator = child as IGenerateStatus;
          generator.Status += new EventHandler<StatusEventArgs>(Output_Status);
          generator.StatusComplete += new EventHandler(Output_StatusComplete);
        }
        // Events are hooked before the dashboard is placed in the host.
        host.DashboardContent = child;
        OnOutputChanged();
      }
    }

    private void Attach(OutputTab host, OutputContentControl child)
    {
      if (host != null)
      {
        // Ensure unique [using 'more recent' as weighting]
        RemoveOutput(child);
        InsertOutput(0, child);

        host.OutputContent = child;
        if (child != null)
        {
          child.DockingHost = host;
        }

        OnOutputChanged();
      }
    }

    private void Attach(System.Windows.Window host, OutputContentControl child)
    {
      if (host != null)
      {
        // Ensure unique [using 'more recent' as weighting]
        RemoveOutput(child);
        InsertOutput(0, child);

        host.Content = child;
        if (child != null)
        {
          // The window title is the control header when set, otherwise the content text.
          if (child.Header != null)
          {
            host.Title = child.Header.ToString();
          }
          else
          {
            if (child.MainContent != null)
            {
              host.Title = child.MainContent.Text;
            }
          }

          child.DockingHost = host;
        }

        // These handlers are removed in Detach(Window); a window attached twice without detaching
        // would get them twice.
        host.Activated += this.OutputWindow_Activated;
        host.Closing += this.OutputWindow_Closing;
        host.MouseRightButtonDown += this.OutputWindow_RightMouseButtonDown;
        host.StateChanged += this.OutputWindow_StateChanged;
        OnOutputChanged();
      }
    }

    private IOutputContent DetachContent(OutputContentControl host, bool ensureRequiredContent)
    {
      IOutputContent content = null;
      if (host != null)
      {
        content = host.MainContent;
        host.MainContent = null;
        if (content is IGenerateContext)
        {
          IGenerateContext generator = content as IGenerateContext;
          generator.ContextChanged -= new EventHandler(OutputContext_Changed);
          generator.SelectedContextChanged -= new EventHandler(OutputContext_SelectionChanged);
        }

        if (content is IGenerateStatus)
        {
          IGenerateStatus generator = content as IGenerateStatus;
          // StatusComplete is not unhooked here even though Attach subscribes it.
          generator.Status -= new EventHandler<StatusEventArgs>(Output_Status);
        }
        if (content != null)
        {
          content.IsVisible = false;
        }

        OnOutputChanged();

        // Detaching may generate a default output at once, which adds a tab and can change the
        // selection.
        if (ensureRequiredContent)
        {
          EnsureRequiredOutput();
        }
      }

      return content;
    }

    private Wizard DetachDashboard(OutputContentControl host, bool close)
    {
      Wizard wizard = null;
      if (host != null)
      {
        wizard = host.DashboardContent;
        // With close set, the dashboard property is cleared; otherwise RemoveDashboardContent is
        // used so the wizard is kept for reuse.
        if (close)
        {
          host.DashboardContent = null;
        }
        else
        {
          host.RemoveDashboardContent();
        }

        if (wizard is IGenerateContext)
        {
          IGenerateContext generator = wizard as IGenerateContext;
          generator.ContextChanged -= new EventHandler(OutputContext_Changed);
          generator.SelectedContextChanged -= new EventHandler(OutputContext_SelectionChanged);
        }

        if (wizard is IGenerateStatus)
        {
          IGenerateStatus generator = wizard as IGenerateStatus;
          generator.Status -= new EventHandler<StatusEventArgs>(Output_Status);
        }

        OnOutputChanged();
      }

      return wizard;
    }

    private OutputContentControl Detach(OutputTab host)
    {
      OutputContentControl container = null;
      if (host != null)
      {
        container = host.OutputContent;
        host.OutputContent = null;
        // The control leaves _outputs as soon as it has no tab, so searches no longer find it.
        RemoveOutput(container);

        OnOutputChanged();
      }

      return container;
    }
    private void CleanupActiveTours()
    {
      // The list is copied with ToArray because disposing a tour can change the collection being
      // read.
      foreach (TourManager tour in ApplicationTaskHelpers.GetOutputSelectedItems<TourManager>(App.IntegralApplication, null).ToArray())
      {
        tour.Dispose();
      }
    }
    private OutputContentControl Detach(System.Windows.Window host)
    {
      OutputContentControl container = null;
      if (host != null)
      {
        container = host.Content as OutputContentControl;
        host.Content = null;
        // The window's handlers are removed before it is closed, so Closing does not detach and
        // dispose the control a second time.
        host.Title = String.Empty;
        host.Activated -= this.OutputWindow_Activated;
        host.Closing -= this.OutputWindow_Closing;
        host.MouseRightButtonDown -= this.OutputWindow_RightMouseButtonDown;
        host.StateChanged -= this.OutputWindow_StateChanged;

        RemoveOutput(container);

        OnOutputChanged();
      }

      return container;
    }

    private void SetSelection(OutputContentControl ctl)
    {
      // Reselecting the same control still gives it the task bar, raises the change event and
      // keeps it in _outputs.
      if (Object.ReferenceEquals(_selectedOutput, ctl))
      {
        if (_selectedOutput != null)
        {
          _selectedOutput.TaskToolbar = _taskBar;
        }

        OnSelectedOutputChanged();
        if (ctl != null)
        {
          InsertOutput(0, ctl);
        }
       }
      else
      {
        if (_selectedOutput != null)
        {
          // Only the selected control carries the shared task bar.
          _selectedOutput.TaskToolbar = null;
        }
        _selectedOutput = ctl;
        if (ctl != null)
        {
          ctl.TaskToolbar = _taskBar;

          // Ensure unique [using 'more recent' as weighting]
          RemoveOutput(ctl);
          InsertOutput(0, ctl);

          if (ctl.DockingHost is OutputTab)
          {
            _outputTabs.SelectedItem = ctl.DockingHost;
          }
          else if (ctl.DockingHost is System.Windows.Window)
          {
            (ctl.DockingHost as System.Windows.Window).Focus();
          }
        }

        // Visibility is recomputed before listeners hear about the new selection.
        UpdateOutputVisiblilty();
        OnSelectedOutputChanged();
      }
    }

    private void UpdateOutputVisiblilty()
    {
      // This visiblity stuff is complex but is necessary to ensure a variety of things
      // [1] Ensures a PAUSE is applied on un-selected renders
      // [2] Ensures that any hidden/minimized window doesn't read PTZ controller or joystick
      //     events that might be on a minimized or un-selected window
      // [3] Ensures that IGenerateVideo's are properly handled for switching functionality with 'hot'
      //     status logic that is different.
      try
      {
        // Docked content is visible only in the selected tab, floating content only when its
        // window is not minimized.
        foreach (OutputContentControl c in _outputs)
        {
          IOutputContent content = c.MainContent;
          if (content != null)
          {
            if (c.DockingHost is OutputTab)
            {
              OutputTab tab = c.DockingHost as OutputTab;
              content.IsVisible = Object.Equals(tab, _outputTabs.SelectedItem);
            }
            else if (c.DockingHost is System.Windows.Window)
            {
              System.Windows.Window window = c.DockingHost as System.Windows.Window;
              content.IsVisible = window.WindowState != System.Windows.WindowState.Minimized;
            }
          }
        }
      }
      catch (InvalidOperationException) { }
    }

    private void EnsureRequiredOutput()
    {
      if (_requiredOutputs != null)
      {
        bool needsOutput;
        OutputContentControl container;
        IOutputContent content;
        foreach (KeyValuePair<String, IGenerateDefaultContent> kvp in _requiredOutputs)
        {
          // First, find out whether we need a default output
          needsOutput = true;
          // Only docked tabs count; content of the required type in a floating window does not
          // satisfy the requirement.
          foreach (OutputTab tab in _outputTabs.Items)
          {
            container = tab.OutputContent;
            if (container != null)
            {
              content = container.MainContent;
              if (content != null)
              {
                if (content.Type == kvp.Key)
                {
                  needsOutput = false;
                  break;
                }
              }
            }
          }

          // Second, generate output if we need it [and are expected to]
          if (needsOutput)
          {
            container = _selectedOutput;
            if (kvp.Value != null)
            {
              // The generated content is labelled with the required key, so the next check finds
              // it; content generated as null is skipped.
              content = kvp.Value.GenerateDefaultContent(kvp.Key);
              if (content != null)
              {
                content.Type = kvp.Key;
                // This call ends by calling this method again; that inner pass finds the new tab,
                // so the recursion stops.
                SetOutput(content);
              }
            }
          }
        }
      }
    }

    private System.Windows.Window GetParentWindow()
    {
      for (DependencyObject o = this; o != null; o = System.Windows.LogicalTreeHelper.GetParent(o))
      {
        if (o is System.Windows.Window)
        {
          return o as System.Windows.Window;
        }
      }

      return null;
    }

    private void InsertOutput(int index, OutputContentControl control)
    {
      // The control is never added twice, but the audio handler below is subscribed on every call,
      // including repeat inserts.
      if (!_outputs.Contains(control))
      {
        _outputs.Insert(index, control);
      }

      if (control != null)
      {
        if (control.MainContent is RenderPanelOutputContent)
        {
          IRenderPanel renderPanel = control.MainContent as IRenderPanel;
          renderPanel.StopAllAudioStreamsRequested += this.Output_RequestStopAllAudioStreams;
        }
      }
    }

    /// <summary>
    /// Unhooks the audio request before removing; returns false when the control is not in the
    /// list.
    /// </summary>
    private bool RemoveOutput(OutputContentControl control)
    {
      bool result = false;
      if (_outputs.Contains(control))
      {
        if (control.MainContent is RenderPanelOutputContent)
        {
          IRenderPanel renderPanel = control.MainContent as IRenderPanel;
          renderPanel.StopAllAudioStreamsRequested -= this.Output_RequestStopAllAudioStreams;
        }

        // Unhooking relies on MainContent being the same render panel that was present at insert
        // time.
        result = _outputs.Remove(control);
      }

      return result;
    }

    #region Event Handlers

    private void OutputContext_Changed(object sender, EventArgs e)
    {
      OnOutputChanged();
    }

    private void OutputContext_SelectionChanged(object sender, EventArgs e)
    {
      OnSelectedOutputChanged();
    }

    private void Output_Status(object sender, StatusEventArgs e)
    {
      IntegralApplication app = App.IntegralApplication;
      if (app != null)
      {
        app.MainPage.ShowProgress(e.Status, e.Progress);
      }
    }

    private void Output_StatusComplete(object sender, EventArgs args)
    {
      IntegralApplication app = App.IntegralApplication;
      if (app != null)
      {
        app.MainPage.HideProgress();
      }

      if (args is ObraNia.Sources.RemoteStreamArgs)
      {
        var error = (ObraNia.Sources.RemoteStreamArgs)args;
        ApplicationTaskHelpers.ShowErrorMessage(
          Syraro.Properties.Resources.RemoteStreams_MaxStreamsErrorTitle,
          String.Format(Syraro.Properties.Resources.RemoteStreams_MaxStreamsError, error.MaxRemoteStreamsAllowed));
      }
    }

    private void Output_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      TabControl control = (sender as TabControl);
      if (control != null)
      {
        // i.e. check to see if its parent Window has forced it
        bool manuallyChanged = true;
        OutputTab tab = control.SelectedItem as OutputTab;
        // A tab set during parent window activation takes priority over a selection change to
        // another tab, except when that tab holds temporary render content.
        if (_preActivatedSelectedTab != null)
        {
          if (!Object.ReferenceEquals(tab, _preActivatedSelectedTab))
          {
            // A tab whose OutputContent is null would throw here.
            if (tab != null && tab.OutputContent.MainContent is TempRenderPanelOutputContent)
              return;
            tab = _preActivatedSelectedTab;
            _preActivatedSelectedTab = null;
            manuallyChanged = false;
            tab.Focus();
          }
        }

        if (manuallyChanged)
        {
          if (tab != null)
          {
            OutputContentControl output = tab.OutputContent;
            SetSelection(output);
          }
          else
          {
            //If it is not called, then TourInfo object in App. Manager will not be
            //released and its associated UI will be not killed/disposed.
            SetSelection(null);
          }
        }
      }
    }

    private void OutputWindow_Activated(object sender, EventArgs e)
    {
      System.Windows.Window window = sender as System.Windows.Window;
      if (window != null)
      {
        OutputContentControl control = window.Content as OutputContentControl;
        SetSelection(control);
      }
    }

    private void OutputWindow_StateChanged(object sender, EventArgs e)
    {
      System.Windows.Window window = sender as System.Windows.Window;
      if (window != null)
      {
        OutputContentControl control = window.Content as OutputContentControl;
        if (control != null)
        {
          IOutputContent outputContent = control.MainContent;
          if (outputContent != null)
          {
            // Minimizing a floating window hides its content, and restoring shows it again.
            outputContent.IsVisible = window.WindowState != System.Windows.WindowState.Minimized;
          }
        }
      }
    }

    private void OutputWindow_RightMouseButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
    {
      // Route to outputmanager's parent host
      this.RaiseEvent(e);
    }

    private void OutputWindow_Closing(object sender, CancelEventArgs e)
    {
      System.Windows.Window window = sender as System.Windows.Window;
      if (window != null)
      {
        string type = null;
        OutputContentControl control = window.Content as OutputContentControl;
        if (control != null)
        {
          // Content that cannot be disposed cancels the close and keeps the window open.
          if (control.CanDispose)
          {
            CleanupActiveTours();
            // The window is detached before the content so the control leaves _outputs and the
            // window's handlers are removed.
            Detach(window);

            IOutputContent content = DetachContent(control, true);
            if (content != null)
            {
              type = content.Type;
              content.Dispose();
            }

            Wizard wizard = DetachDashboard(control, true);
            if (wizard != null && wizard.IsRunning)
            {
              wizard.Close();
            }

            control.Dispose();
          }
          else
          {
            e.Cancel = true;
            return;
          }
        }

        // Ensure app focus is returned to another output
        if (!String.IsNullOrEmpty(type))
        {
          // Switch to a necessary window
          SelectOutput(type);
        }
        else if (_outputs.Count > 0)
        {
          // Switch to any window
          SetSelection(_outputs[0]);
        }
      }

      e.Cancel = false;
    }

    private void OutputTab_Close(object sender, ExecutedRoutedEventArgs e)
    {
      OutputTab closingTab = null;

      // In remote mode without restricted cameras, render outputs cannot be closed; the check uses
      // the selected output, not the tab being closed.
      if (App.IntegralApplication.OutputManager.SelectedOutput is RenderPanelOutputContent)
        //Live views may not be closed if:
        //1. booted in Remote mode. Not ok.
        //2. booted in Remote Mode and RestrictCameras is true, meaning that we are able to see only remote cameras.
        //In both cases, output tabs with RenderPanels are not closeable and this return statement will take care of it.
        if (LocalCache.Instance.Configurations.BWRemoteMode && !LocalCache.Instance.Configurations.BWRestrictCameras) return;

      FrameworkElement element = e.Parameter as FrameworkElement;
      {
        // The command parameter must be an element inside the tab template; a null parameter
        // throws here.
        while (element.TemplatedParent != null)
        {
          element = element.TemplatedParent as FrameworkElement;
          if (element is OutputTab)
          {
            closingTab = (element as OutputTab);
            break;
          }
        }
      }

      if (closingTab != null)
      {
        // Listeners hear about the close before anything is detached.
        if (OutputTabClosed != null)
          OutputTabClosed(sender, e);

        string type = null;
        OutputContentControl control = closingTab.OutputContent;
        if (control != null)
        {
          // A control that cannot be disposed keeps its tab; the fallback selection below still
          // runs.
          if (control.CanDispose)
          {
            CleanupActiveTours();
            Detach(closingTab);
            _outputTabs.Items.Remove(closingTab);

            IOutputContent content = DetachContent(control, true);
            if (content != null)
            {
              type = content.Type;
              content.Dispose();
            }

            Wizard wizard = DetachDashboard(control, true);
            if (wizard != null && wizard.IsRunning)
            {
              wizard.Close();
            }

            control.Dispose();
          }
        }
        else
        {
          //If we're here, there's nothing to dispose of so...
          Detach(closingTab);
          _outputTabs.Items.Remove(closingTab);
        }

        // Ensure app focus is returned to another output
        if (!String.IsNullOrEmpty(type))
        {
          // Switch to a necessary window
          SelectOutput(type);
        }
        else if (_outputs.Count > 0)
        {
          // Switch to any window
          SetSelection(_outputs[0]);
        }
      }
    }

    private void ParentWindow_Activated(object sender, EventArgs e)
    {
      OutputTab tab = _outputTabs.SelectedItem as OutputTab;
      if (tab != null)
      {
        // N.B. Two actions need to take place due to the way 'Activate' works in WPF working at the high-level.
        // [a] If the selected item is NOT the selected output, make it so
        // [b] OR we're switching tabs, preactivate the parent window so that a proper focus activation occurs once
        // the user holds the mouse button down.
        if (!Object.ReferenceEquals(tab.OutputContent, _selectedOutput))
        {
          _preActivatedSelectedTab = tab;
          SetSelection(tab.OutputContent);
        }
      }
    }

    private void ParentWindow_Closed(object sender, EventArgs e)
    {
      System.Windows.Window window = sender as System.Windows.Window;
      if (window != null)
      {
        window.Activated -= this.ParentWindow_Activated;
        window.Closed -= this.ParentWindow_Closed;
        window.StateChanged -= this.ParentWindow_StateChanged;
      }

      // OutputControls returns a copy, so detaching windows inside the loop is allowed; all
      // floating windows close with the main window.
      foreach (OutputContentControl c in this.OutputControls)
      {
        if (c.DockingHost is System.Windows.Window)
        {
          window = c.DockingHost as System.Windows.Window;
          Detach(window);
          window.Close();
        }
      }
    }

    private void ParentWindow_StateChanged(object sender, EventArgs e)
    {
      System.Windows.Window window = sender as System.Windows.Window;
      if (window != null)
      {
        // Update outputs that are docked as tabs in window
        OutputTab selectedTab = _outputTabs.SelectedItem as OutputTab;
        if (selectedTab != null)
        {
          OutputContentControl selectedControl = selectedTab.OutputContent;
          if (selectedControl != null)
          {
            IOutputContent selectedContent = selectedControl.MainContent;
            if (selectedContent != null)
            {
              // Only the selected tab changes visibility; floating windows keep their own state.
              selectedContent.IsVisible = window.WindowState != System.Windows.WindowState.Minimized;
            }
          }
        }

        // save the current window state so that when we intentionally need to restore it
        // this is the one we'll use instead wpf's SystemParameters.WindowRestoreButtonState's default
        if (window.WindowState != System.Windows.WindowState.Minimized)
          _lastNonMinimizedState = window.WindowState;
      }
    }

    private void OutputManager_Loaded(object sender, RoutedEventArgs e)
    {
      // Hooking happens on Loaded because the parent window is only reachable once the control is
      // in the tree; a second Loaded would hook the handlers again.
      System.Windows.Window window = GetParentWindow();
      if (window != null)
      {
        window.Activated += this.ParentWindow_Activated;
        window.Closed += this.ParentWindow_Closed;
        window.StateChanged += this.ParentWindow_StateChanged;
      }
    }

    private void Output_RequestStopAllAudioStreams(object sender, EventArgs e)
    {
      Boolean allstopped = true;
      foreach (var output in Outputs)
      {
        if (output is RenderPanelOutputContent)
        {
          IRenderPanel contentRender = output as IRenderPanel;
          if (contentRender != null)
          {
            // Every render panel is asked to stop its audio, including the one that asked.
            allstopped |= contentRender.StopAllAudioStreams();
          }
        }
      }
    }

    #endregion

    #region Events

    /// <summary>
    ///   Occurs when the list of outputs has changed.
    /// </summary>
    public event EventHandler OutputChanged;

    /// <summary>
    ///   Raises the <see cref="OutputChanged"/> event.
    /// </summary>
    protected virtual void OnOutputChanged()
    {
      if (OutputChanged != null)
      {
        OutputChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    ///   Occurs when the selected output has changed.
    /// </summary>
    public event EventHandler SelectedOutputChanged;

    public event EventHandler OutputTabClosed;

    /// <summary>
    ///   Raises the <see cref="SelectedOutputChanged"/> event.
    /// </summary>
    protected virtual void OnSelectedOutputChanged()
    {
      if (SelectedOutputChanged != null)
      {
        SelectedOutputChanged(this, EventArgs.Empty);
      }
    }
    #endregion

    #region Dependency Properties

    /// <summary>
    ///   Identifies the <see cref="OutputManager.AllowTearOff"/> dependency property.
    /// </summary>
    public static DependencyProperty AllowTearOffProperty;
    /// <summary>
    /// Gets or sets the AllowTearOff property. This dependency property 
    /// indicates whether the output tabs can be detached from the main window.
    /// </summary>
    public bool AllowTearOff
    {
      get { return (bool)GetValue(AllowTearOffProperty); }
      set { SetValue(AllowTearOffProperty, value); }
    }

    static OutputManager()
    {
      OutputManager.AllowTearOffProperty = DependencyProperty.Register(
            "AllowTearOff",
            typeof(Boolean),
            typeof(OutputManager),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, (obj, e) =>
            {
              // Changing AllowTearOff pushes the new value to every existing tab, overriding the
              // Live rule that SetOutput applied.
              OutputManager om = obj as OutputManager;
              foreach (OutputTab tab in om._outputTabs.Items)
              {
                tab.AllowTearOff = (bool)e.NewValue;
              }
            }));
    }
    #endregion

    #region private

    public static RoutedCommand CloseTabCommand = new RoutedCommand("CloseTabCommand", typeof(OutputManager));

    static public String CloseTab_Name = Syraro.Properties.Resources.CloseTab_Name;
    static public String CloseTab_Description = Syraro.Properties.Resources.CloseTab_Description;

    #endregion

    internal IEnumerable<OutputContentControl> OutputControls
    {
      // Returns a copy so callers can close windows while iterating.
      get { return _outputs.ToArray(); }
    }


    public void Dispose()
    {
      // A copy is iterated because RemoveOutput changes _outputs.
      List<OutputContentControl> _outputsCopy = new List<OutputContentControl>(_outputs);
      foreach (OutputContentControl ctrl in _outputsCopy)
      {
        // In order for the RemoveOutput to work, it must be part
        // of the _outputs list, so we won't call DetachContent
        // directly.
        RemoveOutput(ctrl);

        // RenderPanelOutputContent is handling its own disposal
        ctrl.Dispose();
      }
    }
  }
}
