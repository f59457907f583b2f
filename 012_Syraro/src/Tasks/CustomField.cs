/*
 * Builds one editable custom-field row of WPF controls inside a caller's Grid: a title TextBlock
 * in column 0, a value TextBox in column 1 and a remove TextBlock in column 2, all placed on the
 * same row. A separate TextBox, the edit box, starts disabled and is swapped in for the title
 * while it is being renamed. Clicking the title starts the rename, and pressing Return or moving
 * focus away copies the edit box text back into the title. Each control carries the same Guid in
 * its Tag, and every control event is forwarded to this class's public events with only the
 * sender, so subscribers find the field through that Tag. Dispose detaches the handlers that the
 * building constructor attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syraro.Tasks
{
    /// <summary>
    /// Definition of CustomField class
    /// </summary>
    public class CustomField : IDisposable
    {
        #region Private variables

        /// <summary>
        /// Variables used in class
        /// </summary>
        private int _row = 0;
        /// <summary>
        /// Column index kept alongside Row; nothing in this class reads it when placing controls,
        /// which use fixed columns 0 to 2.
        /// </summary>
        private int _col = 0;

        private TextBlock _tbTitle = null;
        private TextBlock _tbRemove = null;
        private TextBox _tbValue = null;

        /// <summary>
        /// Rename box for the title; it is enabled and made visible only while a rename is in
        /// progress, and this class never adds it to the grid.
        /// </summary>
        private TextBox _tbTempEdit = null;

        /// <summary>
        /// Shared key copied into the Tag of all four controls, so a subscriber that only receives
        /// the sender can map a control back to its field.
        /// </summary>
        private Guid _guid = Guid.Empty;
        private string _strTitle = string.Empty;
        private string _strValue = string.Empty;
        #endregion

        #region Events
        /// <summary>
        /// Event handlers
        /// </summary>
        public event CFEventArgs TitleBtnMouseUp = null;
        public event CFEventArgs RemoveBtnMouseUp = null;
        public event CFEventArgs ValueTextChanged = null;
        public event CFEventArgs RemoveBtnMouseEnter = null;
        public event CFEventArgs RemoveBtnMouseLeave = null;
        /// <summary>
        /// The only event that also receives the key arguments; every other event is raised with
        /// just the sender.
        /// </summary>
        public event EditBoxKeyDown EditBoxKeyDown = null;
        public event CFEventArgs EditBoxTextChanged = null;
        public event CFEventArgs EditBoxLostFocus = null;
        public event CFEventArgs EditBoxLoaded = null;
        public event CFEventArgs TitleMouseEnter = null;
        public event CFEventArgs TitleMouseLeave = null;
        
        #endregion

        #region Public properties
        /// <summary>
        /// Key for every new CustomField added
        /// </summary>
        public Guid GuidTag
        {
            get { return _guid;  }
            // Writes the new key into all four controls' Tags, so it needs the controls to exist;
            // after the parameterless constructor they are null and this setter would throw.
            set
            {
                _guid = value;
                _tbTitle.Tag = value;
                _tbRemove.Tag = value;
                _tbValue.Tag = value;
                _tbTempEdit.Tag = value;
            }
        }

        /// <summary>
        /// Title Textfield
        /// </summary>
        public TextBlock Title
        {
            get { return _tbTitle; }
            set { _tbTitle = value; }
        }

        /// <summary>
        /// Remove Label
        /// </summary>
        public TextBlock Remove
        {
            get { return _tbRemove; }
            set { _tbRemove = value; }
        }

        /// <summary>
        /// Value x Title
        /// </summary>
        public TextBox Value
        {
            get { return _tbValue; }
            set { _tbValue = value; }
        }

        /// <summary>
        /// Temporary Edit Box
        /// </summary>
        public TextBox EditBox
        {
            get { return _tbTempEdit; }
            set { _tbTempEdit = value; }
        }

        /// <summary>
        /// String Title
        /// </summary>
        public string StrTitle
        {
            get { return _strTitle; }
            // The chained assignment stores the value in the cached string first and then shows
            // the same value in the title TextBlock.
            set { _tbTitle.Text = _strTitle = value; }
        }

        /// <summary>
        /// String value
        /// </summary>
        public string StrValue
        {
            get { return _strValue; }
            // Like StrTitle, this keeps the cached string and the value TextBox text equal at the
            // moment it is set.
            set { _tbValue.Text = _strValue = value; }
        }

        /// <summary>
        /// Row number related to current control
        /// </summary>
        public int Row
        {
            get { return _row; }
            // Changing Row only updates the stored number; the controls keep the Grid.Row they
            // were given in the constructor.
            set { _row = value; }
        }

        /// <summary>
        /// Column number related to current control
        /// </summary>
        public int Col
        {
            get { return _col; }
            set { _col = value; }
        }
        #endregion

        /// <summary>
        /// CustomField constructor
        /// </summary>
        public CustomField()
        {
            // Builds no controls; only the grid constructors create them and attach handlers.
            _strTitle = string.Empty;
            _strValue = string.Empty;
        }

        /// <summary>
        /// CustomField constructor
        /// </summary>
        /// <param name="count">Row number</param>
        /// <param name="mainGrid">Main grid reference</param>
        /// <param name="tbStyle">TextBlock Style</param>
        /// <param name="margin">Control margin</param>
        public CustomField(int count, ref Grid mainGrid, Style tbStyle, Thickness margin)
            : this()
        {
            // Adds at most one row per call. For example, a grid with 3 rows and count 3 gains a
            // fourth row with index 3, while count 5 still adds only one row.
            if (count >= mainGrid.RowDefinitions.Count)
            {
                RowDefinition row = new RowDefinition();
                // Equal minimum and maximum fix the new row at 20 units tall.
                row.MinHeight = 20;
                row.MaxHeight = 20;                
                mainGrid.RowDefinitions.Add(row);
            }
            // Fresh key for a new field; the full constructor later replaces it with the stored
            // guid.
            _guid = Guid.NewGuid();

            //--  Remove TextBlock --//
            _tbRemove = new TextBlock();
            _tbRemove.Text = Properties.Resources.CustomField_RemoveText;
            _tbRemove.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            _tbRemove.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            _tbRemove.MouseLeftButtonUp += new MouseButtonEventHandler(_tbRemove_MouseLeftButtonUp);
            _tbRemove.Cursor = Cursors.Hand;
            _tbRemove.MouseEnter += new MouseEventHandler(_tbRemove_MouseEnter);
            _tbRemove.MouseLeave += new MouseEventHandler(_tbRemove_MouseLeave);
            _tbRemove.Style = tbStyle;
            _tbRemove.Tag = _guid;

            //-- Title TextBlock --//
            _tbTitle = new TextBlock();
            // The default title comes from resources and is stored in both the cache and the
            // TextBlock.
            _strTitle = _tbTitle.Text = Properties.Resources.CustomField_DefaultTitle;
            _tbTitle.MouseLeftButtonUp += new MouseButtonEventHandler(_tbTitle_MouseLeftButtonUp);
            _tbTitle.Cursor = Cursors.Hand;
            _tbTitle.MouseEnter += new MouseEventHandler(_tbTitle_MouseEnter);
            _tbTitle.MouseLeave += new MouseEventHandler(_tbTitle_MouseLeave);
            _tbTitle.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            _tbTitle.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            _tbTitle.Style = tbStyle;
            _tbTitle.Tag = _guid;

            //-- Temp Edit to title --//
            _tbTempEdit = new TextBox();
            // Starts disabled; the title click handler enables it and the Return or focus-loss
            // handlers disable it again.
            _tbTempEdit.IsEnabled = false;
            _tbTempEdit.Tag = _guid;
            _tbTempEdit.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            _tbTempEdit.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            _tbTempEdit.KeyDown += new System.Windows.Input.KeyEventHandler(_tbTempEdit_KeyDown);
            _tbTempEdit.TextChanged += new TextChangedEventHandler(_tbTempEdit_TextChanged);
            _tbTempEdit.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(_tbTempEdit_PreviewLostKeyboardFocus);
            _tbTempEdit.Loaded += new RoutedEventHandler(_tbTempEdit_Loaded);

            //-- Value Textfield --//
            _tbValue = new TextBox();
            _tbValue.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            _tbValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            _tbValue.Visibility = Visibility.Visible;
            _tbValue.Tag = _guid;
            _tbValue.TextChanged += new TextChangedEventHandler(_tbValue_TextChanged);
            _tbValue.Cursor = Cursors.IBeam;
            // The text itself is centered while the box stretches across the whole column.
            _tbValue.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;

            //--  Set margin for controls --//
            _tbValue.Margin = _tbTitle.Margin = _tbRemove.Margin = margin;

            // Places title, value and remove in columns 0, 1 and 2 of row count.
            _row = count;
            _tbTitle.SetValue(Grid.RowProperty, _row);
            _tbTitle.SetValue(Grid.ColumnProperty, 0);

            _tbRemove.SetValue(Grid.RowProperty, _row);
            _tbRemove.SetValue(Grid.ColumnProperty, 2);

            _tbValue.SetValue(Grid.RowProperty, _row);
            _tbValue.SetValue(Grid.ColumnProperty, 1);

            // The grid now holds references to these three controls; Dispose removes the handlers
            // but leaves the controls in the grid.
            mainGrid.Children.Add(_tbValue);
            mainGrid.Children.Add(_tbTitle);
            mainGrid.Children.Add(_tbRemove);

        }

        /// <summary>
        /// CustomField constructor
        /// </summary>
        /// <param name="count">Row number</param>
        /// <param name="mainGrid">Main grid reference</param>
        /// <param name="tbStyle">TextBlock style</param>
        /// <param name="margin">Control margin</param>
        /// <param name="title">Custom field title</param>
        /// <param name="value">Custom field value</param>
        /// <param name="guid">Custom field datastore guid</param>
        public CustomField(int count, ref Grid mainGrid, Style tbStyle, Thickness margin, string title, string value, Guid guid)
            : this(count, ref mainGrid, tbStyle, margin)
        {
            // Replaces the default title with the stored one, updating both the cache and the
            // TextBlock.
            _strTitle = _tbTitle.Text = title;
            // The constructor is still running, so no subscriber can be attached yet and the
            // TextChanged raised here is not forwarded.
            _tbValue.Text = value;
            // Goes through the GuidTag property rather than the field, so the fresh Guid on every
            // control's Tag is replaced by the stored one.
            GuidTag = guid;
        }

        /// <summary>
        /// Title textblock mouse up notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbTitle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The title swaps to the edit box only when a subscriber is attached; with none, a
            // click changes nothing.
            if (TitleBtnMouseUp != null)
            {
                // Disables and hides the title and shows the enabled edit box in its place before
                // notifying the subscriber.
                _tbTitle.IsEnabled = false;
                _tbTitle.Visibility = Visibility.Hidden;
                _tbTempEdit.IsEnabled = true;
                _tbTempEdit.Visibility = Visibility.Visible;

                TitleBtnMouseUp(sender);
            }
        }

        /// <summary>
        /// Title textblock mouse enter notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbTitle_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover notifications are simple pass-throughs, raised only when a subscriber exists.
            if (TitleMouseEnter != null)
            {
                TitleMouseEnter(sender);
            }
        }

        /// <summary>
        /// Title textblock mouse leave notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbTitle_MouseLeave(object sender, MouseEventArgs e)
        {
            if (TitleMouseLeave != null)
            {
                TitleMouseLeave(sender);
            }
        }

        /// <summary>
        /// Value textblock text chanegd notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Fires on every text change in the value box, including ones made in code through
            // StrValue after subscription.
            if (ValueTextChanged != null)
            {
                ValueTextChanged(sender);
            }
        }

        #region Remove label related events

        /// <summary>
        /// Remove label mouse enter notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbRemove_MouseEnter(object sender, MouseEventArgs e)
        {
            if (RemoveBtnMouseEnter != null)
            {
                RemoveBtnMouseEnter(sender);
            }
        }

        /// <summary>
        /// Remove label mouse leave notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbRemove_MouseLeave(object sender, MouseEventArgs e)
        {
            if (RemoveBtnMouseLeave != null)
            {
                RemoveBtnMouseLeave(sender);
            }
        }

        /// <summary>
        /// Remove label mouse up notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbRemove_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only forwards the click; any removal of the field from the grid is up to the
            // subscriber.
            if (RemoveBtnMouseUp != null)
            {
                RemoveBtnMouseUp(sender);
            }
        }

        #endregion

        #region Temp Edit Box related events

        /// <summary>
        /// Temp Edit Box loaded notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbTempEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // Forwarded so a subscriber can act once the edit box is loaded into the visual tree.
            if (EditBoxLoaded != null)
            {
                EditBoxLoaded(sender);
            }
        }

        /// <summary>
        /// Temp Edit lost focus notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbTempEdit_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Preview focus loss runs before focus actually leaves the box; as with the title
            // click, the commit happens only when a subscriber exists.
            if (EditBoxLostFocus != null)
            {
                _tbTitle.IsEnabled = true;
                _tbTitle.Visibility = Visibility.Visible;
                // Writes the edited text straight to the TextBlock, leaving the cached title
                // string as it was.
                _tbTitle.Text = _tbTempEdit.Text;
                _tbTempEdit.IsEnabled = false;
                _tbTempEdit.Visibility = Visibility.Hidden;

                EditBoxLostFocus(sender);
            }
        }

        /// <summary>
        /// Temp Edit TextChanged notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbTempEdit_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Raised for every keystroke in the edit box, before any commit.
            if (EditBoxTextChanged != null)
            {
                EditBoxTextChanged(sender);
            }
        }

        /// <summary>
        /// Temp Edit Key down notification
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void _tbTempEdit_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
             // Only Return commits the rename here; other keys are neither handled nor forwarded.
             if (e.Key == System.Windows.Input.Key.Return)
            {
                if (EditBoxKeyDown != null)
                {
                    // Same swap back as on focus loss: restores the title with the edited text and
                    // disables and hides the edit box.
                    _tbTitle.IsEnabled = true;
                    _tbTitle.Visibility = Visibility.Visible;
                    _tbTitle.Text = _tbTempEdit.Text;
                    _tbTempEdit.IsEnabled = false;
                    _tbTempEdit.Visibility = Visibility.Hidden;

                    // Forwards the original key arguments together with the sender.
                    EditBoxKeyDown(sender, e);
                }
            }
        }
        #endregion

        #region Dispose Methods
        public void Dispose()
        {
                        // Calls the protected overload with true, so the detaching branch below
                        // runs.
                        Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // With false nothing is detached.
            if (disposing) 
            {
                // Removing with a new delegate works because delegates compare equal when their
                // target and method match, so each line removes the handler added in the
                // constructor.
                _tbRemove.MouseLeftButtonUp -= new MouseButtonEventHandler(_tbRemove_MouseLeftButtonUp);
                _tbRemove.MouseEnter -= new MouseEventHandler(_tbRemove_MouseEnter);
                _tbRemove.MouseLeave -= new MouseEventHandler(_tbRemove_MouseLeave);

                _tbTitle.MouseLeftButtonUp -= new MouseButtonEventHandler(_tbTitle_MouseLeftButtonUp);
                _tbTitle.MouseEnter -= new MouseEventHandler(_tbTitle_MouseEnter);
                _tbTitle.MouseLeave -= new MouseEventHandler(_tbTitle_MouseLeave);

                _tbValue.TextChanged -= new TextChangedEventHandler(_tbValue_TextChanged);

                _tbTempEdit.KeyDown -= new System.Windows.Input.KeyEventHandler(_tbTempEdit_KeyDown);
                _tbTempEdit.TextChanged -= new TextChangedEventHandler(_tbTempEdit_TextChanged);
                _tbTempEdit.PreviewLostKeyboardFocus -= new KeyboardFocusChangedEventHandler(_tbTempEdit_PreviewLostKeyboardFocus);
                // Detaches the last of the eleven handlers attached in the constructor; the public
                // events keep their own subscribers.
                _tbTempEdit.Loaded -= new RoutedEventHandler(_tbTempEdit_Loaded);
            }
        }
        #endregion
    }
}
