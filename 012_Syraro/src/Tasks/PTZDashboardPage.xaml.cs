/*
 * Drives a pan-tilt-zoom camera from a dialog page. In OnApplyTemplate, the routed commands from
 * the pan-tilt, zoom/iris/focus, preset, aux, tour and pattern pads are bound to handlers that
 * pass them to the IPTZControl found for the current stream. Setting PTZStreamRenderInfo stops the
 * old control, resolves the new one, refreshes which pads are enabled and then starts it. Preset
 * names are kept in a SQL Server database reached through the recorder's DVR system and the
 * sp_UpdateCameraPresets stored procedure; they are read to label the preset pad and written when
 * presets are set or deleted. The pan-tilt pad also works as a drag joystick, and its center
 * point, last command and speed are kept in fields shared by the button-down, drag and button-up
 * handlers.
 */
using ObraNia.Sources;
using ObraNia.UI.Windows;
using dalteVia;
using ObraNia.Context;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Syraro.Tasks
{
   /// <summary>
   /// Interaction logic for PTZ Dashboard Page.
   /// </summary>
   public partial class PTZDashboardPage : TaskDialog
   {
      private const string UPDATE = "UPDATE";
      private const string DELETE = "DELETE";
      private const string SELECT = "SELECT";
      private const string SELECTALL = "SELECTALL";

      /// <summary>
      /// Holds the control for the current stream and is replaced only by the PTZStreamRenderInfo
      /// setter. Most handlers read it through PTZControl and do nothing when it is null.
      /// </summary>
      private IPTZControl mPTZControl = null;
      private IStreamRenderInfo mPTZStream = null;
      /// <summary>
      /// Screen coordinates of the mouse when a center drag began. The button-down handler sets it,
      /// and the drag handler uses it as the origin of its vector.
      /// </summary>
      private System.Windows.Point mJoystickCenterPoint = new System.Windows.Point( 0, 0 );
      /// <summary>
      /// Sector and speed last sent by the drag handler. A move is sent only when one of them
      /// changes, so dragging within one sector and one 10-percent speed step sends nothing more.
      /// </summary>
      private int mJoystickLastCmd = 0;
      private int mJoystickLastSpeed = 0;
      /// <summary>
      /// Value of the speed slider when a button was pressed. It is restored when a center drag
      /// ends, because the drag overwrites the slider with its own speed.
      /// </summary>
      private int mJoystickStartSpeed = 0;

      public PTZDashboardPage()
      {
         this.InitializeComponent();
         // Adds the Close command to the dialog's commands.
         this.Commands.Add(DialogCommands.Close);
         
      }

      /// <summary>
      /// Gets or sets the IStreamRenderInfo of the PTZ camera.
      /// </summary>
      public IStreamRenderInfo PTZStreamRenderInfo
      {
         get
         {
            return this.mPTZStream;
         }
         set
         {
            // Assigning the same stream again does nothing, so the current control is neither
            // stopped nor restarted.
            if (value != this.mPTZStream)
            {
               this.mPTZStream = value;
               // StopPtz acts on the control of the previous stream, then the control is replaced
               // and StartPtz acts on the new one. The pads are refreshed between the stop and the start.
               IPTZControl control = this.PTZControl;
               if ( ( control != null ) && ( control is IPTZStartStop ) )
               {
                  ( control as IPTZStartStop ).StopPtz();
               }
               this.mPTZControl = this.GetPTZControl( value );
               control = this.PTZControl;
               // Clears any recording shown on the pattern pad each time the stream changes.
               ucPatternControlpad.IsRecording = false;

               // The pads are enabled or disabled for the new camera and control before StartPtz
               // runs. A null control disables them all.
               this.UpdatePTZUserControls( this.PTZCamera, control );

               if (  ( control != null ) && ( control is IPTZStartStop ) )
               {
                  ( control as IPTZStartStop ).StartPtz();
               }
            }
         }
      }

      /// <summary>
      /// Gets the IPTZControl of the IStreamRenderInfo.
      /// </summary>
      public IPTZControl PTZControl
      {
         get
         {
            return this.mPTZControl;
         }
      }

      /// <summary>
      /// Gets the ICamera of the IStreamRenderInfo.
      /// </summary>
      public ICamera PTZCamera
      {
         get
         {
            // Returns null when no stream is set or when the stream's Stream is not an ICamera.
            if ( this.PTZStreamRenderInfo != null )
               return this.PTZStreamRenderInfo.Stream as ICamera;

            return null;
         }
      }

      /// <summary>
      /// Retreives the IPTZControl from the specified IStreamRenderInfo.
      /// </summary>
      /// <param name="sri">IStreamRenderInfo to search.</param>
      /// <returns>IPTZControl or null.</returns>
      public IPTZControl GetPTZControl( IStreamRenderInfo sri )
      {
         // A null stream gives a null control, which the setter and UpdatePTZUserControls treat as
         // having no PTZ and use to disable the pads.
         if ( sri == null )
            return null;

         // Check the IStreamRenderInfo then the ICamera of the IStreamRenderInfo.
         IPTZControl control = sri.PTZControl;
         if ( control != null )
            return control;

         if ( sri.Stream is ICamera )
            return ( sri.Stream as ICamera ).PTZControl;

         return null;
      }

      public override void OnApplyTemplate()
      {
         // The pads raise routed commands that travel up to this page, where these bindings catch
         // them. The pads are then refreshed for whatever stream was already set.
         base.OnApplyTemplate();

         // DirectionalControlPad command bindings.
         this.CommandBindings.Add( new CommandBinding( DirectionalControlPad.DirectionalCommandButtonDown,
             new ExecutedRoutedEventHandler( this.DirectionalCommandButtonDown_Handler ) ) );
         this.CommandBindings.Add( new CommandBinding( DirectionalControlPad.DirectionalCommandButtonUp,
             new ExecutedRoutedEventHandler( this.DirectionalCommandButtonUp_Handler ) ) );
         this.CommandBindings.Add( new CommandBinding( DirectionalControlPad.DirectionalCommandCenterDrag,
             new ExecutedRoutedEventHandler( this.DirectionalCommandCenterDrag_Handler ) ) );

         // ZoomIrisFocusControlPad command bindings.
         this.CommandBindings.Add( new CommandBinding( ZoomIrisFocusControlPad.SendZoomIrisFocusCommand,
             new ExecutedRoutedEventHandler( this.ZoomIrisFocusCommand_Handler ) ) );

         // PresetControlPad command bindings.
         this.CommandBindings.Add( new CommandBinding( PresetControlPad.CallPresetCommand,
             new ExecutedRoutedEventHandler( this.CallPresetCommand_Handler ) ) );

         this.CommandBindings.Add(new CommandBinding(PresetControlPad.SetPresetCommand,
                    new ExecutedRoutedEventHandler(this.SetPresetCommand_Handler)));

         this.CommandBindings.Add( new CommandBinding( PresetControlPad.SetPresetFavoriteCommand,
             new ExecutedRoutedEventHandler( this.SetPresetFavoriteCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( PresetControlPad.DeletePresetFavoriteCommand,
                    new ExecutedRoutedEventHandler( this.DeletePresetFavoriteCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( PresetControlPad.PresetNumberChangedCommand,
                    new ExecutedRoutedEventHandler( this.PresetNumberChangedCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( AuxControlPad.AuxOnCommand,
             new ExecutedRoutedEventHandler( this.AuxOnCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( AuxControlPad.AuxOffCommand,
             new ExecutedRoutedEventHandler( this.AuxOffCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( AuxControlPad.AuxNumberChangedCommand,
                    new ExecutedRoutedEventHandler( this.AuxNumberChangedCommand_Handler ) ) );

         // TourControlPad command bindings.
         this.CommandBindings.Add( new CommandBinding( TourControlPad.TourOnCommand,
             new ExecutedRoutedEventHandler( this.TourOnCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( TourControlPad.TourOffCommand,
             new ExecutedRoutedEventHandler( this.TourOffCommand_Handler ) ) );

         // PatternControlPad command bindings.
         this.CommandBindings.Add( new CommandBinding( PatternControlPad.PatternCommand,
                    new ExecutedRoutedEventHandler( this.PatternCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( PatternControlPad.PatternRecordStartCommand,
             new ExecutedRoutedEventHandler( this.PatternRecordStartCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( PatternControlPad.PatternRecordStopCommand,
             new ExecutedRoutedEventHandler( this.PatternRecordStopCommand_Handler ) ) );

         this.CommandBindings.Add( new CommandBinding( PatternControlPad.PatternNumberChangedCommand,
                    new ExecutedRoutedEventHandler( this.PatternNumberChangedCommand_Handler ) ) );

         // Update the UserControls.
         this.UpdatePTZUserControls( this.PTZCamera, this.PTZControl );
      }

      #region DirectionalControlPad Handlers

      void DirectionalCommandButtonDown_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         // Marks the command as handled so it stops routing past this page.
         e.Handled = true;

         var dcp = ucPanTiltComtrolPad;
         // The slider value is both the speed used for this press and the value remembered in
         // mJoystickStartSpeed.
         var localDirectionalSpeedPercent = dcp.DirectionalSpeedPercent;

         // Saved for every button, but only a CenterDrag release puts it back on the slider.
         mJoystickStartSpeed = localDirectionalSpeedPercent;

         if ( this.PTZControl != null )
         {
            // Diagonal moves pass the same value as pan speed and tilt speed. CenterDrag sends no
            // move here; it only records the mouse position, and the drag handler sends the moves.
            switch ( ( DirectionalCommand )e.Parameter )
            {
               case DirectionalCommand.Stop:
                  this.PTZControl.MoveStop();
                  break;
               case DirectionalCommand.UpLeft:
                  this.PTZControl.MoveUpLeft( localDirectionalSpeedPercent, localDirectionalSpeedPercent );
                  break;
               case DirectionalCommand.Up:
                  this.PTZControl.MoveUp( localDirectionalSpeedPercent );
                  break;
               case DirectionalCommand.UpRight:
                  this.PTZControl.MoveUpRight( localDirectionalSpeedPercent, localDirectionalSpeedPercent );
                  break;
               case DirectionalCommand.Left:
                  this.PTZControl.MoveLeft( localDirectionalSpeedPercent );
                  break;
               case DirectionalCommand.CenterDrag:
                  // Get the center point of the control.
                  this.mJoystickCenterPoint = this.PointToScreen( Mouse.PrimaryDevice.GetPosition( this ) );
                  break;
               case DirectionalCommand.Right:
                  this.PTZControl.MoveRight( localDirectionalSpeedPercent );
                  break;
               case DirectionalCommand.DownLeft:
                  this.PTZControl.MoveDownLeft( localDirectionalSpeedPercent, localDirectionalSpeedPercent );
                  break;
               case DirectionalCommand.Down:
                  this.PTZControl.MoveDown( localDirectionalSpeedPercent );
                  break;
               case DirectionalCommand.DownRight:
                  this.PTZControl.MoveDownRight( localDirectionalSpeedPercent, localDirectionalSpeedPercent );
                  break;
            }
         }
      }

      void DirectionalCommandButtonUp_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZControl != null )
         {
            // Any release stops all motion, whichever button was pressed. Resetting
            // mJoystickLastCmd to 0 makes the next drag compare its first sector with 0 rather
            // than with the last sector sent.
            this.PTZControl.MoveStop();
            mJoystickLastCmd = 0;
         }

         // Reset the speed slider back to the previous value.
         if ( ( DirectionalCommand )e.Parameter == DirectionalCommand.CenterDrag )
         {
            ucPanTiltComtrolPad.DirectionalSpeedPercent = mJoystickStartSpeed;
         }
      }

      void DirectionalCommandCenterDrag_Handler(object sender, ExecutedRoutedEventArgs rea)
      {
         rea.Handled = true;

         var e = ( MouseEventArgs )rea.Parameter;

         // Return the position of the cursor.
         System.Windows.Point cursor = this.PointToScreen( Mouse.PrimaryDevice.GetPosition( this ) );

         // First find our screen
         System.Drawing.Point centerScreen = new System.Drawing.Point( Convert.ToInt32(mJoystickCenterPoint.X), Convert.ToInt32( mJoystickCenterPoint.Y ) );

         // Create the vector from the coordinates x and y.
         double vX = cursor.X - mJoystickCenterPoint.X;
         double vY = cursor.Y - mJoystickCenterPoint.Y;
         // Screen Y grows downward, so a cursor below the center gives a positive vY.
         Vector v = new Vector( vX, vY );

         // Get the Screen bounds to determine the X and Y distance to the edges of screen.
         Rectangle r = System.Windows.Forms.Screen.GetBounds( centerScreen );

         // Right distance.
         int distToCornerX = ( r.X + r.Width ) - Convert.ToInt32( mJoystickCenterPoint.X );
         // Bottom distance.
         int distToCornerY = ( r.Y + r.Height ) - Convert.ToInt32( mJoystickCenterPoint.Y );
         // Despite their names, allowableWidth is the distance from the center to the top edge and
         // allowableHeight the distance to the left edge. After the three Math.Min calls,
         // directionalCornerOffsetMin is the distance to the nearest edge of the screen that holds
         // the center. Example: bounds 0,0,1920,1080 and center 960,540 give right 960, bottom
         // 540, top 540 and left 960, so the offset is 540.
         int allowableWidth = r.Height - distToCornerY;
         int allowableHeight = r.Width - distToCornerX;
         int directionalCornerOffsetMin = Math.Min( allowableWidth, allowableHeight );
         directionalCornerOffsetMin = Math.Min( directionalCornerOffsetMin, distToCornerX );
         directionalCornerOffsetMin = Math.Min( directionalCornerOffsetMin, distToCornerY );
         // Points straight down on screen, with the offset as its length. Only its direction
         // matters for the angle.
         Vector v90 = new Vector( 0, directionalCornerOffsetMin );

         // AngleBetween gives the signed angle in degrees, from -180 to 180, turning from v to
         // v90. Because Y points down, a cursor straight below gives 0, to the right 90, to the
         // left -90 and straight above 180. A cursor 100,100 from the center gives 45.
         double angle = Vector.AngleBetween( v, v90 );

         // Our speed is the distance from the center of the joystick to the cursor.
         double speedPercent = ( v.Length * 100 ) / directionalCornerOffsetMin;
         // The speed is the cursor's distance as a percent of the offset, rounded to a whole
         // percent and then cut down to a multiple of 10. With an offset of 540: 270 px gives 50;
         // 300 px gives 55.6, rounded to 56, then 50; 600 px gives 111, then 110, which the next
         // line caps at 100.
         int speed = ( Convert.ToInt32( speedPercent ) / 10 ) * 10;

         speed = Math.Min( 100, speed );

         // Determine the range in the circle.
         int cmd = 0;
         // The circle is split into eight 45-degree sectors centered on the directions, with 0
         // meaning down. The boundaries at 22.5, 67.5, 112.5 and 157.5 (either sign) go to the
         // straight directions, because those tests use >= and <= while the diagonal tests are
         // strict. A cursor exactly on the center gives a zero-length v, angle 0 and speed 0, so
         // it falls in the Down sector.
         if ( angle >= -22.5 && angle <= 22.5 )
         {
            // 1
            cmd = ( int ) DirectionalCommand.Down;
         }
         else if ( angle > 22.5 && angle < 67.5 )
         {
            // 1-2
            cmd = ( int ) DirectionalCommand.DownRight;
         }
         else if ( angle >= 67.5 && angle <= 112.5 )
         {
            // 2
            cmd = ( int ) DirectionalCommand.Right;
         }
         else if ( angle > 112.5 && angle < 157.5 )
         {
            // 2-3
            cmd = ( int ) DirectionalCommand.UpRight;
         }
         else if ( angle >= 157.5 || angle <= -157.5 )
         {
            // 3
            cmd = ( int ) DirectionalCommand.Up;
         }
         else if ( angle > -157.5 && angle < -112.5 )
         {
            // 3-4
            cmd = ( int ) DirectionalCommand.UpLeft;
         }
         else if ( angle >= -112.5 && angle <= -67.5 )
         {
            // 4
            cmd = ( int ) DirectionalCommand.Left;
         }
         else if ( angle > -67.5 && angle < -22.5 )
         {
            // 4-1
            cmd = ( int ) DirectionalCommand.DownLeft;
         }

         // Example with an offset of 540: moving straight down from 270 px to 300 px keeps Down at
         // 50, so nothing is sent. Crossing 22.5 degrees into DownRight sends a new move even at
         // the same speed.
         if ( cmd != mJoystickLastCmd || mJoystickLastSpeed != speed )
         {
            mJoystickLastCmd = cmd;
            mJoystickLastSpeed = speed;

            // The slider follows the drag speed. The button-up handler restores the value saved at
            // press time.
            ucPanTiltComtrolPad.DirectionalSpeedPercent = speed;

            // Every angle lands in one of the eight sectors and this switch has no Stop case, so
            // during a drag motion stops only on release.
            switch ( cmd )
            {
               case ( int ) DirectionalCommand.UpLeft:
                  this.PTZControl.MoveUpLeft( speed, speed );
                  break;
               case ( int ) DirectionalCommand.Up:
                  this.PTZControl.MoveUp( speed );
                  break;
               case ( int ) DirectionalCommand.UpRight:
                  this.PTZControl.MoveUpRight( speed, speed );
                  break;
               case ( int ) DirectionalCommand.Left:
                  this.PTZControl.MoveLeft( speed );
                  break;
               case ( int ) DirectionalCommand.Right:
                  this.PTZControl.MoveRight( speed );
                  break;
               case ( int ) DirectionalCommand.DownLeft:
                  this.PTZControl.MoveDownLeft( speed, speed );
                  break;
               case ( int ) DirectionalCommand.Down:
                  this.PTZControl.MoveDown( speed );
                  break;
               case ( int ) DirectionalCommand.DownRight:
                  this.PTZControl.MoveDownRight( speed, speed );
                  break;
            }
         }
      }

      #endregion

      #region ZoomIrisFocusControlPad Handlers

      void ZoomIrisFocusCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZControl != null )
         {
            // Motion started by ZoomIn, FocusNear, IrisOpen and the other start cases ends only
            // with the matching Stop case or with AllOff.
            switch ( ( ZoomIrisFocusCommand ) e.Parameter )
            {
               case ZoomIrisFocusCommand.ZoomIn:
                  this.PTZControl.ZoomIn();
                  break;
               case ZoomIrisFocusCommand.ZoomInStop:
                  this.PTZControl.ZoomInStop();
                  break;
               case ZoomIrisFocusCommand.ZoomOut:
                  this.PTZControl.ZoomOut();
                  break;
               case ZoomIrisFocusCommand.ZoomOutStop:
                  this.PTZControl.ZoomOutStop();
                  break;

               case ZoomIrisFocusCommand.FocusNear:
                  this.PTZControl.FocusNear();
                  break;
               case ZoomIrisFocusCommand.FocusNearStop:
                  this.PTZControl.FocusNearStop();
                  break;
               case ZoomIrisFocusCommand.FocusFar:
                  this.PTZControl.FocusFar();
                  break;
               case ZoomIrisFocusCommand.FocusFarStop:
                  this.PTZControl.FocusFarStop();
                  break;

               case ZoomIrisFocusCommand.IrisOpen:
                  this.PTZControl.IrisOpen();
                  break;
               case ZoomIrisFocusCommand.IrisOpenStop:
                  this.PTZControl.IrisOpenStop();
                  break;
               case ZoomIrisFocusCommand.IrisClose:
                  this.PTZControl.IrisClose();
                  break;
               case ZoomIrisFocusCommand.IrisCloseStop:
                  this.PTZControl.IrisCloseStop();
                  break;

               // Sends all six stop calls, whether or not the matching motion is running.
               case ZoomIrisFocusCommand.AllOff:
                  this.PTZControl.ZoomInStop();
                  this.PTZControl.ZoomOutStop();
                  this.PTZControl.FocusNearStop();
                  this.PTZControl.FocusFarStop();
                  this.PTZControl.IrisOpenStop();
                  this.PTZControl.IrisCloseStop();
                  break;
            }
         }

      }

      #endregion

      #region PresetControlPad Handlers

      void CallPresetCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZControl != null )
         {
            // Moves the camera to the preset number shown on the pad, with no database lookup.
            this.PTZControl.PresetCall( ucPresetControlpad.PresetNumber );
         }
      }

      void SetPresetCommand_Handler( object sender, ExecutedRoutedEventArgs e )
      {
         e.Handled = true;

         // The camera first stores its current position under the pad's preset number. Then the
         // pad's favorite name is written with UPDATE; PresetOperations returns without writing
         // when the camera's source is not an IRecorder.
         if ( this.PTZCamera != null && this.PTZControl != null )
         {

            NamedPtzPreset camPreset = new NamedPtzPreset( ucPresetControlpad.PresetFavoriteName, this.PTZCamera, ucPresetControlpad.PresetNumber );

            this.PTZControl.PresetSet( ucPresetControlpad.PresetNumber );
            PresetOperations( camPreset, UPDATE );
         }
      }

      void SetPresetFavoriteCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;
         if ( this.PTZCamera != null && this.PTZControl != null )
         {
            // Same steps as SetPresetCommand_Handler: the camera preset is set first, then the
            // name row is written.
            NamedPtzPreset camPreset = new NamedPtzPreset( ucPresetControlpad.PresetFavoriteName, this.PTZCamera, ucPresetControlpad.PresetNumber );
            
            this.PTZControl.PresetSet( ucPresetControlpad.PresetNumber );
            
            
            PresetOperations( camPreset, UPDATE );
         }
      }

      void DeletePresetFavoriteCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZCamera != null && this.PTZControl != null )
         {
            //get preset obj
            NamedPtzPreset camPreset = new NamedPtzPreset( ucPresetControlpad.PresetFavoriteName, this.PTZCamera, ucPresetControlpad.PresetNumber );

            // camPreset was built while the pad still held the old name, so the database call
            // receives that name even though the pad is reset to the default name first. The row
            // is deleted with DELETE, and only after that is the preset removed from the camera.
            ucPresetControlpad.PresetExists = false;
            ucPresetControlpad.PresetFavoriteName = Properties.Resources.Preset_DefaultName + ucPresetControlpad.PresetNumber.ToString();
            PresetOperations( camPreset, DELETE );
            this.PTZControl.DeletePreset( ucPresetControlpad.PresetNumber );
         }
      }

      void PresetNumberChangedCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZCamera != null && this.PTZControl != null )
         {

            int localPresetNumber = ucPresetControlpad.PresetNumber;
            // The parameter is a step added to the current number, and only +1 and -1 move the
            // pad. Example: number 5 with max 8 and +1 gives 6. At 8, +1 gives 9, above the
            // maximum, so the pad stays at 8. At 1, -1 gives 0, which is never stored.
            int numChanged = localPresetNumber + ( int ) e.Parameter;
            if ( ( int ) e.Parameter == 1 )
            {
               int max = this.PTZControl.GetMaxPresetNumber();
               if ( numChanged <= max )
                  ucPresetControlpad.PresetNumber = numChanged;
            }
            else if ( ( int ) e.Parameter == -1 )
            {
               if ( numChanged > 0 )
                  ucPresetControlpad.PresetNumber = numChanged;
            }

            // changed preset from presetcontrolpad 
            string presetName = this.GetPresetName( numChanged );
            // The lookup and the flags use numChanged, the requested number, whether or not the
            // pad moved. When numChanged is 0, both branches are skipped and the pad keeps its
            // flags and name. A name found in the database marks the preset as existing and shows
            // that name.
            if ( presetName != "" && numChanged > 0 )
            {
               ucPresetControlpad.PresetExists = true;
               ucPresetControlpad.PresetFavoriteName = presetName;
            }
            else if ( numChanged > 0 )
            {
               ucPresetControlpad.PresetExists = false;
               ucPresetControlpad.PresetFavoriteName = Properties.Resources.Preset_DefaultName + ucPresetControlpad.PresetNumber.ToString();
            }
         }
      }

      #endregion

      #region Database Methods
      protected void PresetOperations( NamedPtzPreset camPreset, string operationText )
      {
         // Only a camera whose source is an IRecorder has a DVR system to write to. Every other
         // camera returns before a connection is created.
         IDVRSystem dvrSystem = null;
         ICamera selectedCam = this.PTZCamera;
         if( selectedCam != null && selectedCam.Source != null && selectedCam.Source is IRecorder )
         {
            dvrSystem = ( selectedCam.Source as IRecorder ).DVRSystem;
         }
         else
         {
            return;
         }

         using( clsMyConnection conn = new clsMyConnection( dvrSystem.UseWindowsAuth ) )
         {
            // Connection details come from the DVR system, and the connection is disposed when the
            // using block ends.
            conn.ServerIP =  dvrSystem.IPAddress;
            conn.UserName = dvrSystem.Username;
            conn.Password = dvrSystem.Password;

            using( System.Data.SqlClient.SqlCommand cmd = conn.CreateSqlCommand() )
            {
               cmd.CommandType = System.Data.CommandType.StoredProcedure;
               cmd.CommandText = "sp_UpdateCameraPresets";
               cmd.CommandTimeout = 10;

               // The parameters come from camPreset rather than from the current camera, so the
               // row is keyed on the camera the preset was built for.
               cmd.Parameters.Add( "@CameraId", System.Data.SqlDbType.Int ).Value = camPreset.Camera.CameraID;
               cmd.Parameters.Add( "@PresetId", System.Data.SqlDbType.Int ).Value = camPreset.Preset;
               cmd.Parameters.Add( "@PresetName", System.Data.SqlDbType.NVarChar ).Value = camPreset.Name;
               cmd.Parameters.Add( "@SystemAddress", System.Data.SqlDbType.NVarChar ).Value = camPreset.Camera.Source.Name;
               cmd.Parameters.Add( "@SystemType", System.Data.SqlDbType.NVarChar ).Value = camPreset.Camera.CameraSourceType;

               // @Action is added only for UPDATE or DELETE; any other operationText sends the
               // command without it.
               if( operationText.Equals( UPDATE ) )
               {
                  cmd.Parameters.Add( "@Action", System.Data.SqlDbType.NVarChar ).Value = UPDATE;
               }

               if( operationText.Equals( DELETE ) )
               {
                  cmd.Parameters.Add( "@Action", System.Data.SqlDbType.NVarChar ).Value = DELETE;
               }

               // Rows returned by the procedure are ignored, and server errors are not caught in
               // this method, so they reach the calling command handler.
               cmd.ExecuteNonQuery();
            }
         }
      }

      protected string GetPresetName( int presetId )
      {
         // Stays empty when no DVR system is found or no row comes back. The callers test for an
         // empty result to decide whether the preset exists.
         string presetName = "";

         // a multiview matrix will have the IDVRSytem as part of the Stream so we use that (typecast accordingly)
         IDVRSystem dvrSystem = null;
         ICamera cam = this.PTZCamera;

         if ( cam != null && cam.Source != null && cam.Source is IRecorder )
         {
            dvrSystem = ( cam.Source as IRecorder ).DVRSystem;
         }

         // When the source is not an IRecorder but its Type reads Search, the DVR system is taken
         // from the first input stream of the Search source behind the first stream.
         if ( cam != null && cam.Source != null && cam.Source.Type.ToString() == "Search" && dvrSystem == null )
         {
            dvrSystem = ( ( ( Search )cam.Source.Streams [ 0 ].Source ).InputStreams [ 0 ].Source as IRecorder ).DVRSystem;
         }

         if( dvrSystem == null ) return presetName;

         using( clsMyConnection conn = new clsMyConnection( dvrSystem.UseWindowsAuth ) )
         {
            conn.ServerIP = dvrSystem.IPAddress;
            conn.UserName = dvrSystem.Username;
            conn.Password = dvrSystem.Password;

            using( System.Data.SqlClient.SqlCommand cmd = conn.CreateSqlCommand() )
            {
               cmd.CommandType = System.Data.CommandType.StoredProcedure;
               cmd.CommandText = "sp_UpdateCameraPresets";
               cmd.CommandTimeout = 10;

               cmd.Parameters.Add( "@CameraId", System.Data.SqlDbType.Int ).Value = cam.CameraID;
               cmd.Parameters.Add( "@PresetId", System.Data.SqlDbType.Int ).Value = presetId;
               // SELECT with a camera id and preset id; only the PresetName of the first row is
               // read.
               cmd.Parameters.Add( "@Action", System.Data.SqlDbType.NVarChar ).Value = SELECT;

               System.Data.DataSet ds = conn.GetDataSet( cmd, true );
               if( ds != null && ds.Tables.Count > 0 )
               {
                  foreach( System.Data.DataRow row in ds.Tables [ 0 ].Rows )
                  {
                     presetName = Convert.ToString( row [ "PresetName" ] );
                     break;
                  }
               }
            }
         }

         return presetName;
      }

      /// <summary>
      /// Looks up a preset by name and returns -1 when the camera's source is not an IRecorder or
      /// when no row matches. Unlike GetPresetName, it has no Search fallback.
      /// </summary>
      public int GetPresetNumber( string presetName )
      {
         int presetNum = -1;

         IDVRSystem dvrSystem = null;
         ICamera cam = this.PTZCamera;
         if ( cam != null && cam.Source != null && cam.Source is IRecorder )
         {
            dvrSystem = ( cam.Source as IRecorder ).DVRSystem;
         }
         else
         {
            return presetNum;
         }

         using( clsMyConnection conn = new clsMyConnection( dvrSystem.UseWindowsAuth ) )
         {
            conn.ServerIP = dvrSystem.IPAddress;
            conn.UserName = dvrSystem.Username;
            conn.Password = dvrSystem.Password;

            using( System.Data.SqlClient.SqlCommand cmd = conn.CreateSqlCommand() )
            {
               cmd.CommandType = System.Data.CommandType.StoredProcedure;
               cmd.CommandText = "sp_UpdateCameraPresets";
               cmd.CommandTimeout = 10;

               cmd.Parameters.Add("@CameraId", System.Data.SqlDbType.Int ).Value = cam.CameraID;
               cmd.Parameters.Add("@PresetName", System.Data.SqlDbType.NVarChar).Value = presetName;
               cmd.Parameters.Add("@Action", System.Data.SqlDbType.NVarChar).Value = SELECT;

               System.Data.DataSet ds = conn.GetDataSet( cmd, true );
               if( ds != null && ds.Tables.Count > 0 )
               {
                  foreach( System.Data.DataRow row in ds.Tables [ 0 ].Rows )
                  {
                     // Reads the presetNumber column of the first row only, converted through
                     // Int16, so a stored value outside -32768 to 32767 throws OverflowException.
                     presetNum = Convert.ToInt16( row [ "presetNumber" ] );
                     break;
                  }
               }
            }
         }
         return presetNum;
      }
      #endregion

      #region AuxControlPad Handlers

      void AuxOnCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         // The aux pad acts only when the control also implements IAuxControl. Otherwise the
         // command is marked handled and nothing is sent.
         if ( this.PTZControl != null  && this.PTZControl is IAuxControl )
         {
            ( this.PTZControl as IAuxControl ).AuxOn( ucAuxControlPad.AuxNumber );
         }
      }

      void AuxOffCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZControl != null  && this.PTZControl is IAuxControl )
         {
            ( this.PTZControl as IAuxControl ).AuxOff( ucAuxControlPad.AuxNumber );
         }
      }

      void AuxNumberChangedCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZControl != null )
         {
            int localAuxNumber = ucAuxControlPad.AuxNumber;
            // Aux numbers run from 0 to 10 and wrap: at 10, +1 gives 11, which becomes 0; at 0, -1
            // gives -1, which becomes 10. A larger step also lands on the fixed ends, so 9 + 3
            // becomes 0.
            int numChanged = localAuxNumber + ( int ) e.Parameter;
            if ( numChanged < 0 )
               numChanged = 10;
            else if ( numChanged > 10 )
               numChanged = 0;

            ucAuxControlPad.AuxNumber = numChanged;
         }
      }

      #endregion

      #region TourControlPad Handlers

      void TourOnCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         // Tour commands need ITourControl; with a control that lacks it, these buttons do
         // nothing.
         if ( this.PTZControl != null && this.PTZControl is ITourControl ){
            ( this.PTZControl as ITourControl ).TourOn();
         }
      }

      void TourOffCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZControl != null && this.PTZControl is ITourControl ){
            ( this.PTZControl as ITourControl ).TourOff( 1800 );
         }
      }

      #endregion

      #region PatternControlPad Handlers

      void PatternCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         // Calls the pattern whose number the pad shows.
         if ( this.PTZControl != null && this.PTZControl is IPatternControl )
         {
            ( this.PTZControl as IPatternControl ).CallPattern( ucPatternControlpad.PatternNumber, true );
         }
      }

      void PatternRecordStartCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;
         // The as cast covers both a missing control and one that lacks IPatternControl, and
         // either case returns.
         IPatternControl pctrl = this.PTZControl as IPatternControl;
         if ( pctrl == null )
            return;

         // Set the pattern.
         pctrl.SetPattern( ucPatternControlpad.PatternNumber, true );
      }

      void PatternRecordStopCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;
         IPatternControl pctrl = this.PTZControl as IPatternControl;
         if ( pctrl == null )
            return;

         // Stop the pattern.
         pctrl.SetPattern( ucPatternControlpad.PatternNumber, false );
      }

      void PatternNumberChangedCommand_Handler(object sender, ExecutedRoutedEventArgs e)
      {
         e.Handled = true;

         if ( this.PTZControl != null )
         {
            int localPatternNumber = ucPatternControlpad.PatternNumber;
            // Pattern numbers run from 1 to 10 and wrap: 10 + 1 becomes 1 and 1 - 1 becomes 10.
            // Unlike aux, 0 is never reached.
            int numChanged = localPatternNumber + ( int ) e.Parameter;
            if ( numChanged < 1 )
               numChanged = 10;
            else if ( numChanged > 10 )
               numChanged = 1;

            ucPatternControlpad.PatternNumber = numChanged;
         }
      }

      #endregion

      /// <summary>
      /// Checks what PTZ settings should be or defaults the settings
      /// </summary>
      /// <param name="cam"></param>
      /// <param name="control"></param>
      private void UpdatePTZUserControls( ICamera cam, IPTZControl control )
      {
         // The DVR system is found only through an IRecorder source. Without one, the rights check
         // is skipped and the pads stay as DefaultPTZSettings left them.
         IDVRSystem dvrSystem = null;

         if ( cam != null && cam.Source != null && cam.Source is IRecorder )
         {
            dvrSystem = ( cam.Source as IRecorder ).DVRSystem;
         }

         if ( cam != null && control != null )
         {
            // DefaultPTZSettings first re-enables SetIsEnabled and RecordIsEnabled, so the rights
            // check must come after it. In the reverse order, the restriction would be undone on
            // every stream change.
            DefaultPTZSettings( ref control );

            // A user with PTZ User but without PTZ Admin rights cannot set presets or record patterns.
            if ( dvrSystem != null )
            {
               // Only PTZ User without PTZ Admin narrows the pads. A user who holds neither right
               // is not narrowed by this check.
               if ( !dvrSystem.UserRights.HasRight( "PTZ Admin" ) && dvrSystem.UserRights.HasRight( "PTZ User" ) )
               {
                  ucPresetControlpad.SetIsEnabled = false;
                  ucPatternControlpad.RecordIsEnabled = false;
               }
            }
         }
         else
         {
            // A missing camera or control disables all five pads listed here.
            ucPanTiltComtrolPad.IsEnabled = false;
            ucZoomIrisFocusControlpad.IsEnabled = false;
            ucPresetControlpad.IsEnabled = false;
            ucPatternControlpad.IsEnabled = false;
            ucAuxControlPad.IsEnabled = false;
         }
      }

      /// <summary>
      /// Defaults preset, pattern and single aux and checks the favorite name of the preset
      /// </summary>
      /// <param name="control"></param>
      private void DefaultPTZSettings( ref IPTZControl control )
      {
         // The pan-tilt, zoom and preset pads are enabled unconditionally. The aux and pattern
         // pads follow whether the control implements IAuxControl or IPatternControl.
         ucPanTiltComtrolPad.IsEnabled = true;
         ucZoomIrisFocusControlpad.IsEnabled = true;
         ucPresetControlpad.IsEnabled = true;
         ucPresetControlpad.SetIsEnabled = true;
         ucPatternControlpad.RecordIsEnabled = true;
         ucAuxControlPad.IsEnabled = ( control is IAuxControl );
         ucPatternControlpad.IsEnabled = ( control is IPatternControl );

         // Looks up the name of the preset number the pad already shows. This runs a database
         // query on each refresh when a DVR system is found, and the empty result is replaced by
         // the default name built from the resource prefix and the number.
         string presetFavoriteName = GetPresetName( ucPresetControlpad.PresetNumber );
         if( !string.IsNullOrEmpty( presetFavoriteName ) )
         {
            ucPresetControlpad.PresetExists = true;
            ucPresetControlpad.PresetFavoriteName = presetFavoriteName;
         }
         else
         {
            ucPresetControlpad.PresetExists = false;
            ucPresetControlpad.PresetFavoriteName = Properties.Resources.Preset_DefaultName + ucPresetControlpad.PresetNumber.ToString();
         }
      }

   }

}
