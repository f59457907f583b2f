/*
 * Lets the user pick which alarm names belong to which three-character event code for the system
 * whose IpAddress equals SystemIP. On Load, that system's AlarmEventIDs dictionary in LocalCache
 * fills the existing-codes list, and those names are removed from the sixteen available ones.
 * Names are dragged from the available list to the assigned list, and Add merges them into an
 * EventIdItem under the typed code. Save Configuration writes the items back into the cache and
 * saves it, while closing encodes them into AlarmConfigString. SystemIP has to be set before the
 * form loads, because both the title and the lookup read it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Integral.Common.Persistence;
using Syraro;

namespace Syraro.Alarms
{

	public class AlarmConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox listBoxAlarmsAvail;
		private System.Windows.Forms.ListBox listBoxAlarmsAssignedToEvent;
		private System.Windows.Forms.Button buttonAssignedAlarmsClear;
		private System.Windows.Forms.TextBox textBoxEventId;
		private System.Windows.Forms.ListBox listBoxExistingEventIds;
		private System.Windows.Forms.Button buttonSaveAssignedAlarms;
		private System.Windows.Forms.Button buttonRemExistingId;
		private System.Windows.Forms.GroupBox groupBoxAlarmsAvail;
		private System.Windows.Forms.GroupBox groupBoxAlarmsAssigned;
		private System.Windows.Forms.GroupBox groupBoxExistingEventIds;
		private System.Windows.Forms.Button btnSaveConfig;
		/// <summary>
		/// Set only while the form closes: Base64 of the serialized code-to-names dictionary, or
		/// empty when no codes exist.
		/// </summary>
		private string _alarmConfigString;
		private string _systemIP;

		public string AlarmConfigString
		{
			get { return _alarmConfigString; }
			set { _alarmConfigString = value; }
		}

		public string SystemIP
		{
			get { return _systemIP; }
			set { _systemIP = value; }
		}

		private System.ComponentModel.Container components = null;

		public AlarmConfig()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Fills the sixteen default names before Load removes the ones already held by saved
			// codes.
			ResetToDefault();
			AlarmConfigString = string.Empty;
		}

		#region Drag and Drop

		private void listBoxAlarmsAvail_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			// IndexFromPoint gives -1 when no item is under the pointer, so a press on empty space
			// starts no drag.
			int n = listBoxAlarmsAvail.IndexFromPoint( e.X, e.Y );
			if ( n >= 0 && n < listBoxAlarmsAvail.Items.Count )
				listBoxAlarmsAvail.DoDragDrop( listBoxAlarmsAvail.Items[ n ], DragDropEffects.Copy );
		}

		private void listBoxAlarmsAvail_QueryContinueDrag( object sender, System.Windows.Forms.QueryContinueDragEventArgs e )
		{
			// Pointer coordinates are screen-based, and subtracting the working-area origin
			// compares them with the form's desktop bounds; leaving the form cancels the drag.
			Point origin = SystemInformation.WorkingArea.Location;

			ListBox myListBox = sender as ListBox;
			if ( myListBox == null )
				return;

			Form BoxForm = myListBox.FindForm();
			if ( Control.MousePosition.X - origin.X < BoxForm.DesktopBounds.Left ||
			     Control.MousePosition.X - origin.X > BoxForm.DesktopBounds.Right ||
			     Control.MousePosition.Y - origin.Y < BoxForm.DesktopBounds.Top ||
			     Control.MousePosition.Y - origin.Y > BoxForm.DesktopBounds.Bottom )
				e.Action = DragAction.Cancel;
		}

		private void listBoxAlarmsAssignedToEvent_DragEnter( object sender, System.Windows.Forms.DragEventArgs e )
		{
			// The drop handler checks for string data again itself, so this only sets the cursor
			// effect.
			if ( e.Data.GetDataPresent( DataFormats.StringFormat ) && e.AllowedEffect == DragDropEffects.Copy )
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.Move;
		}

		private void listBoxAlarmsAssignedToEvent_DragDrop( object sender, System.Windows.Forms.DragEventArgs e )
		{

			if ( e.Data.GetDataPresent( DataFormats.StringFormat ) )
			{
				// A name already assigned is not added twice. A dropped name moves out of the
				// available list, and the code box is cleared, so the code must be typed again
				// before Add.
				if ( !listBoxAlarmsAssignedToEvent.Items.Contains( e.Data.GetData( DataFormats.Text ) ) )
				{
					listBoxAlarmsAssignedToEvent.Items.Add( e.Data.GetData( DataFormats.Text ) );
					listBoxAlarmsAvail.Items.Remove( e.Data.GetData( DataFormats.Text ) );

					textBoxEventId.Text = string.Empty;
				}
			}
		}

		#endregion

		private void buttonAssignedAlarmsClear_Click( object sender, System.EventArgs e )
		{
			// Names held by a saved code stay out of the available list, so clearing after loading
			// an existing code returns only names that were not yet saved.
			foreach ( string alarm in listBoxAlarmsAssignedToEvent.Items )
			{
				//Add alarm to available list
				if ( !AlarmNameExistsInAnySavedEventId( alarm ) )
					if ( !listBoxAlarmsAvail.Items.Contains( alarm ) )
						listBoxAlarmsAvail.Items.Add( alarm );
			}

			listBoxAlarmsAssignedToEvent.Items.Clear();
		}

		private void buttonSaveAssignedAlarms_Click( object sender, System.EventArgs e )
		{
			string eventId = textBoxEventId.Text;
			// With nothing assigned, or a code not exactly three characters long, no entry is created.
			if ( listBoxAlarmsAssignedToEvent.Items.Count == 0 || eventId.Length != 3 )
				return;

			EventIdItem idItem;
			// An existing code is extended in place. Names already under any saved code are
			// skipped, so each name belongs to at most one code. Example: code 123 holds Alarm 01,
			// and Alarm 01 and Alarm 02 are assigned; only Alarm 02 is added.
			bool included = SavedEventIdExists( eventId, out idItem );
			if ( !included )
			{
				idItem = new EventIdItem();
				idItem.EventId = eventId;
			}

			foreach ( string alarmName in listBoxAlarmsAssignedToEvent.Items )
			{
				if ( !AlarmNameExistsInAnySavedEventId( alarmName ) )
					if ( !idItem.Alarms.Contains( alarmName ) )
						idItem.Alarms.Add( alarmName );
			}

			// A new item is listed only if at least one name survived the filter; an existing item
			// is already in the list.
			if ( !included && idItem.Alarms.Count != 0 )
			{
				listBoxExistingEventIds.Items.Add( idItem );
			}

			listBoxAlarmsAssignedToEvent.Items.Clear();
		}

		private void textBoxEventId_KeyUp( object sender, System.Windows.Forms.KeyEventArgs e )
		{	//Enable button only if the text box has the max length (3)
			// Mirrors the text box MaxLength of 3, which the Add handler also requires.
			buttonSaveAssignedAlarms.Enabled = (textBoxEventId.Text.Length == 3 ? true : false);
		}

		private void listBoxExistingEventIds_MouseClick( object sender, System.Windows.Forms.MouseEventArgs e )
		{

			// Unsaved assigned names go back to the available list first, then the clicked item's
			// names are shown along with its code.
			foreach ( string assignedAlarm in listBoxAlarmsAssignedToEvent.Items )
			{
				//Add alarm to available list
				if ( !AlarmNameExistsInAnySavedEventId( assignedAlarm ) )
					if ( !listBoxAlarmsAvail.Items.Contains( assignedAlarm ) )
						listBoxAlarmsAvail.Items.Add( assignedAlarm );
			}

			listBoxAlarmsAssignedToEvent.Items.Clear();

			EventIdItem idItem = listBoxExistingEventIds.SelectedItem as EventIdItem;
			if ( idItem == null )
				return;

			foreach ( string alarmName in idItem.Alarms )
			{
				if ( !listBoxAlarmsAssignedToEvent.Items.Contains( alarmName ) )
					listBoxAlarmsAssignedToEvent.Items.Add( alarmName );
			}

			// EventIdItem.ToString returns EventId, so this puts the code into the box.
			textBoxEventId.Text = ( idItem ).ToString();
		}

		private void buttonRemExistingId_Click( object sender, System.EventArgs e )
		{
			EventIdItem idItem = listBoxExistingEventIds.SelectedItem as EventIdItem;
			if ( idItem == null )
				return;

			// Unlike other edits, which wait for Save Configuration, removal also deletes the code
			// from the cached system's AlarmEventIDs and saves the cache at once.
			foreach ( string alarmName in idItem.Alarms )
				if ( !listBoxAlarmsAvail.Items.Contains( alarmName ) )
					listBoxAlarmsAvail.Items.Add( alarmName );

			listBoxExistingEventIds.Items.Remove( idItem );
			listBoxAlarmsAssignedToEvent.Items.Clear();

			foreach ( IIntegralSystem p in LocalCache.Instance.Systems )
			{
				if ( p.IpAddress == _systemIP )
				{
					if ( LocalCache.Instance.Systems[ LocalCache.Instance.Systems.IndexOf( p ) ].AlarmEventIDs != null
						)
					{
						LocalCache.Instance.Systems[ LocalCache.Instance.Systems.IndexOf( p ) ].AlarmEventIDs.Remove(
							idItem.EventId );
						LocalCache.Instance.Save();
					}
				}
			}
		}

		/// <summary>
		/// Linear search by code; idItem stays null when nothing matches.
		/// </summary>
		private bool SavedEventIdExists( string eventId, out EventIdItem idItem )
		{
			idItem = null;

			bool exists = false;

			foreach ( EventIdItem item in listBoxExistingEventIds.Items )
			{
				if ( item.EventId == eventId )
				{
					idItem = item;
					exists = true;
					break;
				}
			}

			return exists;
		}

		/// <summary>
		/// True if any saved item lists the name, which keeps each name under at most one code.
		/// </summary>
		private bool AlarmNameExistsInAnySavedEventId( string alarmName )
		{
			bool exists = false;

			foreach ( EventIdItem item in listBoxExistingEventIds.Items )
			{
				if ( item.Alarms.Contains( alarmName ) )
				{
					exists = true;
					break;
				}
			}

			return exists;
		}

		private void AlarmConfig_FormClosing( object sender, System.Windows.Forms.FormClosingEventArgs e )
		{
			//window is closing, store string

			Dictionary<string, List<string>> idRep = new Dictionary<string, List<string>>();

			// Dictionary.Add throws on a repeated key; codes stay unique because Add merges into
			// an existing item.
			foreach ( EventIdItem item in listBoxExistingEventIds.Items )
				idRep.Add( item.EventId, item.Alarms );

			if ( idRep.Count != 0 )
			{
				MemoryStream memoryStream = new MemoryStream();
				BinaryFormatter binForm = new BinaryFormatter();
				binForm.Serialize( memoryStream, idRep );
				// Rewinds to the start so ReadBytes returns every serialized byte.
				memoryStream.Position = 0;
				BinaryReader binReader = new BinaryReader( memoryStream );
				// Total number of bytes written to memoryStream
				int length = ( int ) binReader.BaseStream.Length;

				byte[] data = binReader.ReadBytes( length );

				AlarmConfigString = Convert.ToBase64String( data );

				binReader.Close();
				memoryStream.Close();
			}
			else
				AlarmConfigString = string.Empty;

			// Empties the lists and restores the defaults, so a reused instance starts fresh
			// before its next Load.
			ResetToDefault();
		}

		private void ResetToDefault()
		{
			listBoxAlarmsAvail.Items.Clear();
			listBoxAlarmsAssignedToEvent.Items.Clear();
			listBoxExistingEventIds.Items.Clear();
			listBoxAlarmsAvail.Items.AddRange( new object[ ]
				{
					"Alarm 01", "Alarm 02", "Alarm 03", "Alarm 04", "Alarm 05", "Alarm 06", "Alarm 07", "Alarm 08",
					"Alarm 09", "Alarm 10", "Alarm 11", "Alarm 12", "Alarm 13", "Alarm 14", "Alarm 15", "Alarm 16"
				} );
		}

		private void AlarmConfig_Load( object sender, System.EventArgs e )
		{
			// Only the first system with a matching IpAddress is read. With no match the
			// dictionary stays empty, and a null AlarmEventIDs is skipped by the check below.
			this.Text = this.Text + " for " + _systemIP;

			//Load alarms from point object...
			Dictionary<string, List<string>> idRep = new Dictionary<string, List<string>>();
			foreach ( IIntegralSystem p in LocalCache.Instance.Systems )
			{
				if ( p.IpAddress == _systemIP )
				{
					idRep = LocalCache.Instance.Systems[ LocalCache.Instance.Systems.IndexOf( p ) ].AlarmEventIDs;
					break;
				}
			}
			//If alarm event IDs are valid
			if ( idRep != null && idRep.Count > 0 )
			{
				foreach ( string eventId in idRep.Keys )
				{
					EventIdItem item = new EventIdItem();
					item.EventId = eventId;
					// AddRange copies the names into the item's own list, so edits before saving
					// leave the cached lists untouched.
					item.Alarms.AddRange( idRep[ eventId ] );

					listBoxExistingEventIds.Items.Add( item );

					foreach ( string name in idRep[ eventId ] )
					{
						// Removing saved names keeps each name in only one of the three lists.
						listBoxAlarmsAvail.Items.Remove( name );
					}
				}
			}
		}

		/// <summary>
		/// Clears and refills the matching system's dictionary with each item's list, stores it
		/// back at the same index, saves the cache even when no system matched, then closes, which
		/// runs the closing handler.
		/// </summary>
		private void btnSaveConfig_Click( object sender, System.EventArgs e )
		{
			//Also save alarm event IDs
			IIntegralSystem sys = new IntegralSystem();
			foreach ( IIntegralSystem p in LocalCache.Instance.Systems )
			{
				if ( p.IpAddress == SystemIP )
				{
					sys = p;
					if ( LocalCache.Instance.Systems[ LocalCache.Instance.Systems.IndexOf( p ) ].AlarmEventIDs == null )
					{
						LocalCache.Instance.Systems[ LocalCache.Instance.Systems.IndexOf( p ) ].AlarmEventIDs =
							new Dictionary<string, List<string>>();
					}

					sys.AlarmEventIDs.Clear();

					foreach ( EventIdItem item in listBoxExistingEventIds.Items )
					{
						sys.AlarmEventIDs.Add( item.EventId, item.Alarms );
					}

					LocalCache.Instance.Systems[ LocalCache.Instance.Systems.IndexOf( p ) ] = sys;
					break;
				}
			}

			LocalCache.Instance.Save();

			//Close the alarm editor
			Close();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AlarmConfig ) );
			this.listBoxAlarmsAvail = new System.Windows.Forms.ListBox();
			this.listBoxAlarmsAssignedToEvent = new System.Windows.Forms.ListBox();
			this.buttonAssignedAlarmsClear = new System.Windows.Forms.Button();
			this.textBoxEventId = new System.Windows.Forms.TextBox();
			this.listBoxExistingEventIds = new System.Windows.Forms.ListBox();
			this.buttonSaveAssignedAlarms = new System.Windows.Forms.Button();
			this.buttonRemExistingId = new System.Windows.Forms.Button();
			this.groupBoxAlarmsAvail = new System.Windows.Forms.GroupBox();
			this.groupBoxAlarmsAssigned = new System.Windows.Forms.GroupBox();
			this.groupBoxExistingEventIds = new System.Windows.Forms.GroupBox();
			this.btnSaveConfig = new System.Windows.Forms.Button();
			this.groupBoxAlarmsAvail.SuspendLayout();
			this.groupBoxAlarmsAssigned.SuspendLayout();
			this.groupBoxExistingEventIds.SuspendLayout();
			this.SuspendLayout();
			// 
			// listBoxAlarmsAvail
			// 
			this.listBoxAlarmsAvail.AllowDrop = true;
			this.listBoxAlarmsAvail.Location = new System.Drawing.Point( 30, 30 );
			this.listBoxAlarmsAvail.Name = "listBoxAlarmsAvail";
			this.listBoxAlarmsAvail.Size = new System.Drawing.Size( 69, 225 );
			this.listBoxAlarmsAvail.Sorted = true;
			this.listBoxAlarmsAvail.TabIndex = 0;
			this.listBoxAlarmsAvail.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler( this.listBoxAlarmsAvail_QueryContinueDrag );
			this.listBoxAlarmsAvail.MouseDown += new System.Windows.Forms.MouseEventHandler( this.listBoxAlarmsAvail_MouseDown );
			// 
			// listBoxAlarmsAssignedToEvent
			// 
			this.listBoxAlarmsAssignedToEvent.AllowDrop = true;
			this.listBoxAlarmsAssignedToEvent.Location = new System.Drawing.Point( 33, 56 );
			this.listBoxAlarmsAssignedToEvent.Name = "listBoxAlarmsAssignedToEvent";
			this.listBoxAlarmsAssignedToEvent.Size = new System.Drawing.Size( 69, 225 );
			this.listBoxAlarmsAssignedToEvent.TabIndex = 1;
			this.listBoxAlarmsAssignedToEvent.DragDrop += new System.Windows.Forms.DragEventHandler( this.listBoxAlarmsAssignedToEvent_DragDrop );
			this.listBoxAlarmsAssignedToEvent.DragEnter += new System.Windows.Forms.DragEventHandler( this.listBoxAlarmsAssignedToEvent_DragEnter );
			// 
			// buttonAssignedAlarmsClear
			// 
			this.buttonAssignedAlarmsClear.Location = new System.Drawing.Point( 33, 316 );
			this.buttonAssignedAlarmsClear.Name = "buttonAssignedAlarmsClear";
			this.buttonAssignedAlarmsClear.Size = new System.Drawing.Size( 69, 23 );
			this.buttonAssignedAlarmsClear.TabIndex = 5;
			this.buttonAssignedAlarmsClear.Text = "Clear";
			this.buttonAssignedAlarmsClear.Click += new System.EventHandler( this.buttonAssignedAlarmsClear_Click );
			// 
			// textBoxEventId
			// 
			this.textBoxEventId.Location = new System.Drawing.Point( 33, 30 );
			this.textBoxEventId.MaxLength = 3;
			this.textBoxEventId.Name = "textBoxEventId";
			this.textBoxEventId.Size = new System.Drawing.Size( 69, 20 );
			this.textBoxEventId.TabIndex = 7;
			this.textBoxEventId.Text = "Event Id";
			this.textBoxEventId.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxEventId_KeyUp );
			// 
			// listBoxExistingEventIds
			// 
			this.listBoxExistingEventIds.FormattingEnabled = true;
			this.listBoxExistingEventIds.Location = new System.Drawing.Point( 35, 30 );
			this.listBoxExistingEventIds.Name = "listBoxExistingEventIds";
			this.listBoxExistingEventIds.Size = new System.Drawing.Size( 69, 225 );
			this.listBoxExistingEventIds.TabIndex = 10;
			this.listBoxExistingEventIds.MouseClick += new System.Windows.Forms.MouseEventHandler( this.listBoxExistingEventIds_MouseClick );
			// 
			// buttonSaveAssignedAlarms
			// 
			this.buttonSaveAssignedAlarms.Location = new System.Drawing.Point( 33, 287 );
			this.buttonSaveAssignedAlarms.Name = "buttonSaveAssignedAlarms";
			this.buttonSaveAssignedAlarms.Size = new System.Drawing.Size( 69, 23 );
			this.buttonSaveAssignedAlarms.TabIndex = 12;
			this.buttonSaveAssignedAlarms.Text = "Add";
			this.buttonSaveAssignedAlarms.UseVisualStyleBackColor = true;
			this.buttonSaveAssignedAlarms.Click += new System.EventHandler( this.buttonSaveAssignedAlarms_Click );
			// 
			// buttonRemExistingId
			// 
			this.buttonRemExistingId.Location = new System.Drawing.Point( 35, 261 );
			this.buttonRemExistingId.Name = "buttonRemExistingId";
			this.buttonRemExistingId.Size = new System.Drawing.Size( 69, 23 );
			this.buttonRemExistingId.TabIndex = 13;
			this.buttonRemExistingId.Text = "Remove";
			this.buttonRemExistingId.UseVisualStyleBackColor = true;
			this.buttonRemExistingId.Click += new System.EventHandler( this.buttonRemExistingId_Click );
			// 
			// groupBoxAlarmsAvail
			// 
			this.groupBoxAlarmsAvail.Controls.Add( this.listBoxAlarmsAvail );
			this.groupBoxAlarmsAvail.Location = new System.Drawing.Point( 12, 12 );
			this.groupBoxAlarmsAvail.Name = "groupBoxAlarmsAvail";
			this.groupBoxAlarmsAvail.Size = new System.Drawing.Size( 140, 275 );
			this.groupBoxAlarmsAvail.TabIndex = 14;
			this.groupBoxAlarmsAvail.TabStop = false;
			this.groupBoxAlarmsAvail.Text = "Alarms Available";
			// 
			// groupBoxAlarmsAssigned
			// 
			this.groupBoxAlarmsAssigned.Controls.Add( this.listBoxAlarmsAssignedToEvent );
			this.groupBoxAlarmsAssigned.Controls.Add( this.textBoxEventId );
			this.groupBoxAlarmsAssigned.Controls.Add( this.buttonSaveAssignedAlarms );
			this.groupBoxAlarmsAssigned.Controls.Add( this.buttonAssignedAlarmsClear );
			this.groupBoxAlarmsAssigned.Location = new System.Drawing.Point( 167, 12 );
			this.groupBoxAlarmsAssigned.Name = "groupBoxAlarmsAssigned";
			this.groupBoxAlarmsAssigned.Size = new System.Drawing.Size( 140, 355 );
			this.groupBoxAlarmsAssigned.TabIndex = 15;
			this.groupBoxAlarmsAssigned.TabStop = false;
			this.groupBoxAlarmsAssigned.Text = "Alarms Assigned";
			// 
			// groupBoxExistingEventIds
			// 
			this.groupBoxExistingEventIds.Controls.Add( this.listBoxExistingEventIds );
			this.groupBoxExistingEventIds.Controls.Add( this.buttonRemExistingId );
			this.groupBoxExistingEventIds.Location = new System.Drawing.Point( 322, 12 );
			this.groupBoxExistingEventIds.Name = "groupBoxExistingEventIds";
			this.groupBoxExistingEventIds.Size = new System.Drawing.Size( 140, 301 );
			this.groupBoxExistingEventIds.TabIndex = 16;
			this.groupBoxExistingEventIds.TabStop = false;
			this.groupBoxExistingEventIds.Text = "Existing Event Ids";
			// 
			// btnSaveConfig
			// 
			this.btnSaveConfig.Font = new System.Drawing.Font( "Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte ) ( 0 ) ) );
			this.btnSaveConfig.Location = new System.Drawing.Point( 322, 320 );
			this.btnSaveConfig.Name = "btnSaveConfig";
			this.btnSaveConfig.Size = new System.Drawing.Size( 140, 47 );
			this.btnSaveConfig.TabIndex = 17;
			this.btnSaveConfig.Text = "Save Configuration";
			this.btnSaveConfig.UseVisualStyleBackColor = true;
			this.btnSaveConfig.Click += new System.EventHandler( this.btnSaveConfig_Click );
			// 
			// AlarmConfig
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.ClientSize = new System.Drawing.Size( 477, 383 );
			this.Controls.Add( this.btnSaveConfig );
			this.Controls.Add( this.groupBoxExistingEventIds );
			this.Controls.Add( this.groupBoxAlarmsAssigned );
			this.Controls.Add( this.groupBoxAlarmsAvail );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ( ( System.Drawing.Icon ) ( resources.GetObject( "$this.Icon" ) ) );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AlarmConfig";
			this.Text = "Alarm Config";
			this.Load += new System.EventHandler( this.AlarmConfig_Load );
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.AlarmConfig_FormClosing );
			this.groupBoxAlarmsAvail.ResumeLayout( false );
			this.groupBoxAlarmsAssigned.ResumeLayout( false );
			this.groupBoxAlarmsAssigned.PerformLayout();
			this.groupBoxExistingEventIds.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion

		/// <summary>
		/// Disposes the designer container when present, then the base form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
