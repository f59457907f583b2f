/*
 * Edits the motion-detection settings of the camera in a render panel's selected item: a grid mask
 * drawn over the video, plus area, sensitivity, reference-count and alarm frame and second counts.
 * When the selection changes, the page offers to save unsaved edits and moves a MotionMaskControl
 * overlay to the new item's video stream. It then loads the camera's row from the recorder's SQL
 * database into OldConfig, and the NewConfig setter copies that into the controls. Saving reads
 * NewConfig back from the controls, writes it through stored procedures and applies it to the
 * recorder hardware through ConfigTester. A motion test applies the unsaved values to the hardware
 * for a while and counts motion frames from sample metadata; stopping it restores the previous
 * hardware configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Integral;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Net;

using Syraro.Properties;

using dalteVia;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for MotionMaskPageContent.xaml
    /// </summary>
    public partial class MotionMaskPageContent : UserControl, IDisposable
    {
        /// <summary>
        /// Tester of a running motion test. StopTestingMotion disposes it, which restores the
        /// recorder's earlier hardware config. UpdateSystem instead keeps its settings and clears
        /// it.
        /// </summary>
        private ConfigTester _tester;

        /// <summary>
        /// OldConfig must exist before the first OnSelectionChanged call, because LoadSettings
        /// fills it in place and the NewConfig getter clones it. Calling the handler with null
        /// arguments picks up whatever the panel already has selected.
        /// </summary>
        public MotionMaskPageContent(IRenderPanel panel)
        {
            InitializeComponent();
            Panel = panel;
            OldConfig = new MotionConfig();
            Panel.SelectionChanged += OnSelectionChanged;
            OnSelectionChanged(null, null);
        }

        public IRenderPanel Panel { get; protected set; }

        /// <summary>
        /// Derived from CurrentCamera on every read rather than cached. It is null when no camera
        /// is current or its source is not an IRecorder, and the load, save and test paths stop
        /// early in that case.
        /// </summary>
        public IDVRSystem DvrSystem
        {
            get
            {
                if (CurrentCamera == null ||
                    !(CurrentCamera.Source is IRecorder))
                    return null;

                return (CurrentCamera.Source as IRecorder).DVRSystem;
            }
        }

        /// <summary>
        /// Camera of the panel's first selected item, taken as the first of its streams that is an
        /// ICamera. It can differ from CurrentCamera until OnSelectionChanged has handled the
        /// change.
        /// </summary>
        public ICamera SelectedCamera
        {
            get
            {
                if (Panel.SelectedItems.Count == 0)
                    return null;

                return (from info in Panel.SelectedItems[0].StreamRenderInfos
                        select info.Stream as ICamera into camera
                        where camera != null
                        select camera).FirstOrDefault();
            }
        }

        /// <summary>
        /// First video stream of CurrentItem, not of the panel's current selection. It carries the
        /// overlay, the sample events and the IsDragonflyCamera flag used by the save and overlay
        /// code.
        /// </summary>
        public IStreamRenderInfo StreamRenderInfo
        {
            get
            {
                if (CurrentItem == null)
                    return null;

                return (from item in CurrentItem.StreamRenderInfos
                        where item.Stream.Type == StreamType.Video
                        select item).FirstOrDefault();
            }
        }

        /// <summary>
        /// First selected item, or null when nothing is selected; with several items selected, the
        /// panel's order decides which one is used.
        /// </summary>
        public RenderPanelItem SelectedItem { 
            get {
                if (Panel.SelectedItems.Count == 0)
                    return null;

                return Panel.SelectedItems[0];
            } 
        }

        /// <summary>
        /// Item the page works on. It is replaced only in OnSelectionChanged, after unsaved changes
        /// are handled and the old overlay is removed.
        /// </summary>
        public RenderPanelItem CurrentItem { get; protected set; }

        public ICamera CurrentCamera { get; protected set; }

        /// <summary>
        /// True only when the system is a connected client, the user holds the SURVEYOR_DASHBOARD
        /// right and the control values differ from the last loaded OldConfig. The shared save
        /// mutex keeps this comparison from running while SaveSettings is writing and reloading. A
        /// Mutex can be re-acquired by the thread that owns it, so calling this on the saving
        /// thread does not block.
        /// </summary>
        public bool HasChanges { 
            get {
                bool retVal = false;
                saveMutex_.WaitOne();
                var system = DvrSystem;
                if (system == null || !system.IsConnected || system.SystemType != SystemType.Client || !system.UserRights.HasRight(system, UserRightList.SURVEYOR_DASHBOARD))
                    retVal = false;
                else if (OldConfig == null)
                    retVal = false;
                else
                    retVal = !OldConfig.Equals(NewConfig);
                saveMutex_.ReleaseMutex();
                return retVal;
            } 
        }

        /// <summary>
        /// Last values read from the database. LoadSettings updates this same instance field by
        /// field, and HasChanges compares it with NewConfig.
        /// </summary>
        protected MotionConfig OldConfig { get; set; }
        /// <summary>
        /// Reading builds a fresh copy of OldConfig overlaid with the current control values. Area
        /// and sensitivity are shown as decimals and scaled by 100, so 0.25 becomes 25; any
        /// fraction left after scaling is cut off, so 0.255 becomes 25.
        /// </summary>
        protected MotionConfig NewConfig { 
            get {
                MotionConfig config = OldConfig.Clone() as MotionConfig;

                try
                {
                    if (config != null)
                    {
                        config.MotionMask = MotionMask;
                        // Decimal-to-ushort casts throw OverflowException for results outside 0 to
                        // 65535, such as an area of 700 (70000 after scaling) or a negative count.
                        // Such an exception is what sends control to the catch block.
                        config.MotionArea = (ushort)(MotionArea*100);
                        config.MotionSensitivity = (ushort)(MotionSensitivity*100);
                        config.ReferenceCount = (ushort)ReferenceCount;
                        config.AlarmMotionFrames = (ushort)AlarmMotionFrames;
                        config.AlarmResetFrames = (ushort)AlarmResetFrames;
                        config.PreAlarmFrames = (ushort)PreAlarmFrames;
                        config.PreAlarmSeconds = (ushort)PreAlarmSeconds;
                        config.PostAlarmFrames = (ushort)PostAlarmFrames;
                        config.PostAlarmSeconds = (ushort)PostAlarmSeconds;
                        config.InCameraMotion = InCameraMotion;
                        config.OnServerMotion = ServerSideMotion;
                    }
                }
                catch (Exception)
                {
                    // If any conversion fails, every numeric field becomes 0. The mask and the two
                    // motion-location flags are still taken from the controls, so the getter
                    // returns a config instead of throwing.
                    if (config != null)
                    {
                        config.MotionMask = MotionMask;
                        config.MotionArea = 0;
                        config.MotionSensitivity = 0;
                        config.ReferenceCount = 0;
                        config.AlarmMotionFrames = 0;
                        config.AlarmResetFrames = 0;
                        config.PreAlarmFrames = 0;
                        config.PreAlarmSeconds = 0;
                        config.PostAlarmFrames = 0;
                        config.PostAlarmSeconds = 0;
                        config.InCameraMotion = InCameraMotion;
                        config.OnServerMotion = ServerSideMotion;
                    }
                }

                return config;
            }

            // Writing copies a config into the controls and sizes the mask grid. The grid width
            // comes from the mask length: 23 columns when the length is a multiple of 23,
            // otherwise 22. A 345-character mask gives 23 x 15, and a 330-character mask gives 22
            // x 15, since 330 % 23 is 8.
            set {
                if (value == null)
                    return;

                int xSize = (value.MotionMask.Length % 23 == 0) ? 23 : 22;
                int ySize = value.MotionMask.Length/xSize;

                // IP cameras use a 22 x 15 grid whatever the stored length.
                if (CurrentCamera.IsIpCamera)
                {
                    xSize = 22;
                    ySize = 15;
                }

                // Masks longer than the grid are cut to its size. The cut is made on the passed
                // config itself. LoadSettings passes OldConfig, so the stored baseline is trimmed
                // too and HasChanges does not report the removed tail as an edit. On an IP camera
                // a 345-character mask keeps its first 330 characters.
                if (value.MotionMask.Length > xSize * ySize)
                    value.MotionMask = value.MotionMask.Remove(xSize * ySize);

                MotionMaskControl.MaskSize = new System.Drawing.Size(xSize, ySize);
                MotionMask = value.MotionMask;
                // Stored integers are shown as hundredths: 25 in the database becomes 0.25 in the
                // control.
                MotionArea = value.MotionArea/100.0m;
                MotionSensitivity = value.MotionSensitivity/100.0m;
                ReferenceCount = value.ReferenceCount;
                AlarmMotionFrames = value.AlarmMotionFrames;
                AlarmResetFrames = value.AlarmResetFrames;
                PreAlarmFrames = value.PreAlarmFrames;
                PreAlarmSeconds = value.PreAlarmSeconds;
                PostAlarmFrames = value.PostAlarmFrames;
                PostAlarmSeconds = value.PostAlarmSeconds;
                // OnServerMotion is not applied separately, because the InCameraMotion setter also
                // sets the server-side radio button to the opposite value.
                InCameraMotion = value.InCameraMotion;
            }
        }

        /// <summary>
        /// The overlay control lives in CurrentItem.Tag, where EnableMotionMask puts it. This reads
        /// null when no item is current or the tag holds anything else.
        /// </summary>
        public MotionMaskControl MotionMaskControl
        {
            get {
                if (CurrentItem == null)
                {
                    return null;
                }
                return CurrentItem.Tag as MotionMaskControl;
            }
        }

        /// <summary>
        /// Reads as an empty string when there is no overlay, and writes are dropped in that case.
        /// </summary>
        public string MotionMask { 
            get {
                if (MotionMaskControl == null)
                    return string.Empty;

                return MotionMaskControl.MaskString;
            }

            set {
                if (MotionMaskControl == null)
                    return;

                MotionMaskControl.MaskString = value;
            }
        }

        #region DependencyProperty backings
        /// <summary>
        /// Registered without property metadata, so each value starts at the default of its type,
        /// 0, until LoadSettings fills it.
        /// </summary>
        public static readonly DependencyProperty MotionAreaProperty = DependencyProperty.Register("MotionArea", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal MotionArea
        {
            get { return (decimal)GetValue(MotionAreaProperty); }
            set { SetValue(MotionAreaProperty, value); }
        }

        public static readonly DependencyProperty MotionSensitivityProperty = DependencyProperty.Register("MotionSensitivity", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal MotionSensitivity
        {
            get { return (decimal)GetValue(MotionSensitivityProperty); }
            set { SetValue(MotionSensitivityProperty, value); }
        }

        public static readonly DependencyProperty ReferenceCountProperty = DependencyProperty.Register("ReferenceCount", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal ReferenceCount
        {
            get { return (decimal)GetValue(ReferenceCountProperty); }
            set { SetValue(ReferenceCountProperty, value); }
        }

        public static readonly DependencyProperty AlarmMotionFramesProperty = DependencyProperty.Register("AlarmMotionFrames", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal AlarmMotionFrames
        {
            get { return (decimal)GetValue(AlarmMotionFramesProperty); }
            set { SetValue(AlarmMotionFramesProperty, value); }
        }

        public static readonly DependencyProperty AlarmResetFramesProperty = DependencyProperty.Register("AlarmResetFrames", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal AlarmResetFrames
        {
            get { return (decimal)GetValue(AlarmResetFramesProperty); }
            set { SetValue(AlarmResetFramesProperty, value); }
        }

        /// <summary>
        /// Limit loaded from the CachedPreAlarmTime column. It is not part of MotionConfig, and the
        /// save path writes that column back exactly as it was read.
        /// </summary>
        public static readonly DependencyProperty MaxPreAlarmSecondsProperty = DependencyProperty.Register("MaxPreAlarmSeconds", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal MaxPreAlarmSeconds
        {
            get { return (decimal)GetValue(MaxPreAlarmSecondsProperty); }
            set { SetValue(MaxPreAlarmSecondsProperty, value); }
        }

        public static readonly DependencyProperty PreAlarmFramesProperty = DependencyProperty.Register("PreAlarmFrames", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal PreAlarmFrames
        {
            get { return (decimal)GetValue(PreAlarmFramesProperty); }
            set { SetValue(PreAlarmFramesProperty, value); }
        }

        public static readonly DependencyProperty PreAlarmSecondsProperty = DependencyProperty.Register("PreAlarmSeconds", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal PreAlarmSeconds
        {
            get { return (decimal)GetValue(PreAlarmSecondsProperty); }
            set { SetValue(PreAlarmSecondsProperty, value); }
        }

        public static readonly DependencyProperty PostAlarmFramesProperty = DependencyProperty.Register("PostAlarmFrames", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal PostAlarmFrames
        {
            get { return (decimal)GetValue(PostAlarmFramesProperty); }
            set { SetValue(PostAlarmFramesProperty, value); }
        }

        public static readonly DependencyProperty PostAlarmSecondsProperty = DependencyProperty.Register("PostAlarmSeconds", typeof(decimal), typeof(MotionMaskPageContent));
        public decimal PostAlarmSeconds
        {
            get { return (decimal)GetValue(PostAlarmSecondsProperty); }
            set { SetValue(PostAlarmSecondsProperty, value); }
        }

        /// <summary>
        /// Reads true when the radio button is in its indeterminate (null) state. Setting it also
        /// sets the server-side button to the opposite, so the pair stays exclusive.
        /// </summary>
        public bool InCameraMotion
        {
            get {
                return rbInCamera.IsChecked ?? true;
            }

            set {
                rbInCamera.IsChecked = value;
                rbServerSide.IsChecked = !value;
            }
        }
        #endregion
        /// <summary>
        /// Counterpart of InCameraMotion. Its getter also falls back to true on null, and its
        /// setter sets the in-camera button to the opposite.
        /// </summary>
        public bool ServerSideMotion
        {
            get {
                return rbServerSide.IsChecked ?? true;
            }
            set {
                rbServerSide.IsChecked = value;
                rbInCamera.IsChecked = !value;
            }
        }

        #region Save/Load Settings

        /// <summary>
        /// Writes the control's binary mask, Base64-encoded, through sp_UpdateImmersiveMask. The
        /// encoded text is sent as one row whose column count is the text's length; the width and
        /// height from GetMotionMask are not used. Nothing is written when GetMotionMask returns
        /// false. Any exception is only traced, so SaveSettings continues with the regular save.
        /// </summary>
        private void SaveOpteraMotionMask(IDVRSystem system, int cameraId)
        {
            try
            {
                int width, height;
                byte[] maskData;
                if (MotionMaskControl.GetMotionMask(out width, out height, out maskData))
                {
                    string motionMask = Convert.ToBase64String(maskData);
                    using (clsMyConnection conn = new clsMyConnection(system.UseWindowsAuth))
                    {
                        conn.ServerIP = system.IPAddress;
                        conn.UserName = system.Username;
                        conn.Password = system.Password;
                        using (SqlCommand cmd = conn.CreateSqlCommand())
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            // Like every command in this page, this one times out after 10
                            // seconds. A timeout raises SqlException, which this method only
                            // traces.
                            cmd.CommandTimeout = 10;
                            cmd.CommandText = "sp_UpdateImmersiveMask";
                            cmd.Parameters.Add("@CameraID", SqlDbType.Int).Value = cameraId;
                            cmd.Parameters.Add("@MaskColumns", SqlDbType.Int).Value = motionMask.Length;
                            cmd.Parameters.Add("@MaskRows", SqlDbType.Int).Value = 1;
                            cmd.Parameters.Add("@ImageMask", SqlDbType.Char, 2048).Value = motionMask;
                            cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.Int, 4).Direction = ParameterDirection.Output; // Return
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception e)
            { 
                Trace.WriteLine("Exception in SaveOpteraMotionMask: " + e.Message);
            }
        }

        /// <summary>
        /// Static, so all instances of the page share it: HasChanges and a full save with its
        /// reload cannot overlap, even across threads. The owning thread can re-acquire it, so the
        /// LoadSettings call inside SaveSettings does not deadlock.
        /// </summary>
        private static Mutex saveMutex_ = new Mutex();

        /// <summary>
        /// Works as read-modify-write. The full camera row is fetched, only its motion columns are
        /// replaced with NewConfig values, and the whole row is sent back, because sp_Camera_update
        /// takes every camera column. The other columns go back as they were read. IP cameras also
        /// get their motion-location flags saved, and last the recorder hardware is updated.
        /// </summary>
        public void SaveSettings()
        {
            var system = DvrSystem;
            var cam = CurrentCamera;
            if (system == null || cam == null || !system.IsConnected)
                return;

            // For streams flagged IsDragonflyCamera the binary mask is written first, outside the
            // mutex. Its failures are swallowed, so the regular save still runs.
            if (StreamRenderInfo.IsDragonflyCamera)
            {
                SaveOpteraMotionMask(system, cam.CameraID);
            }

            var cursor = Cursor;
            try
            {
                saveMutex_.WaitOne();
                Cursor = Cursors.Wait;
                // Read once, so every column is written from one snapshot of the controls.
                MotionConfig newConfig = NewConfig;
                var settings = GetSettings(system, cam);
                settings["ImageMask"] = newConfig.MotionMask;
                settings["MotionAreaChange"] = newConfig.MotionArea;
                settings["MotionSensitivityChange"] = newConfig.MotionSensitivity;
                settings["RefCount"] = newConfig.ReferenceCount;
                settings["RepeatMotionFramesToAlarm"] =
                    newConfig.AlarmMotionFrames;
                settings["RepeatNonMotionFramesToReset"] =
                    newConfig.AlarmResetFrames;
                settings["RepeatMotionFramesForMotion"] =
                    newConfig.PreAlarmFrames;
                settings["PreMotion"] = newConfig.PreAlarmSeconds;
                settings["RepeatNonMotionFramesForNonMotion"] =
                    newConfig.PostAlarmFrames;
                settings["PostMotion"] = newConfig.PostAlarmSeconds;
                SaveToDatabase(system, settings);

                if (cam.IsIpCamera)
                {
                    // The CameraId from the fetched camera row selects the matching entry in the
                    // IP camera list.
                    var ipInfo = GetIpInfo(system, Convert.ToInt32(settings["CameraId"]));
                    if (ipInfo != null)
                    {
                        ipInfo["MotionDetectionDoneInCamera"] = newConfig.InCameraMotion;
                        // The server-side flag is written only when the IP camera result has that
                        // column, so a database without it still saves the in-camera flag.
                        if (ipInfo.Table.Columns.Contains("MotionDetectionDoneOnServer"))
                            ipInfo["MotionDetectionDoneOnServer"] = newConfig.OnServerMotion;
                        SaveIpInfoToDatabase(system, ipInfo);
                    }
                }

                // The hardware is updated only after both database writes succeed; a SqlException
                // above skips this step.
                UpdateSystem(system, cam, newConfig);
            }
            catch (SqlException e)
            {
                // Only SqlException is handled here, by logging and showing an error. Any other
                // exception still propagates once the finally block has run.
                App.IntegralApplication.EventLogger.WriteEntry(e, "Error saving motion settings.");

                ApplicationTaskHelpers.ShowErrorMessage(
                    Properties.Resources.MotionMask_ErrorSavingTitle, 
                    string.Format(Properties.Resources.MotionMask_ErrorSaving, e.Message));
            }
            finally
            {
                // Reloading resets OldConfig and the controls to what the database now holds.
                // After a successful save HasChanges therefore reads false, and after a failed
                // write the controls show the stored values. The reload runs while the mutex is
                // still held; then the earlier cursor is restored.
                LoadSettings();
                saveMutex_.ReleaseMutex();
                Cursor = cursor;
            }
        }

        /// <summary>
        /// Fills OldConfig from the camera row and, for IP cameras, from the IP camera row, then
        /// assigns OldConfig to NewConfig, which copies it into the controls. It returns without
        /// touching the controls when there is no connected system, no camera, no matching row, or
        /// a SqlException.
        /// </summary>
        public void LoadSettings()
        {
            var system = DvrSystem;
            var cam = CurrentCamera;
            if (system == null || cam == null || !system.IsConnected)
                return;

            DataRow settings = null;
            DataRow ipInfo = null;
            try
            {
                settings = GetSettings(system, cam);

                if (cam.IsIpCamera)
                    ipInfo = GetIpInfo(system, Convert.ToInt32(settings["CameraId"]));
            }
            catch (SqlException e)
            {
                App.IntegralApplication.EventLogger.WriteEntry(e, "Error loading motion settings.");

                ApplicationTaskHelpers.ShowErrorMessage(
                    Properties.Resources.MotionMask_ErrorLoadingTitle, 
                    string.Format(Properties.Resources.MotionMask_ErrorLoading, e.Message));
            }

            if (settings == null)
                return;

            // Only SqlException is caught above; a Convert call that gets a value it cannot
            // convert to the target type throws from here.
            MaxPreAlarmSeconds = Convert.ToInt32(settings["CachedPreAlarmTime"]);

            // The save path sends the mask as a fixed-length Char parameter. Trimming drops
            // trailing spaces so that the length used to work out the grid counts only mask
            // characters.
            OldConfig.MotionMask = Convert.ToString(settings["ImageMask"]).Trim();
            OldConfig.MotionArea = Convert.ToUInt16(settings["MotionAreaChange"]);
            OldConfig.MotionSensitivity = Convert.ToUInt16(settings["MotionSensitivityChange"]);
            OldConfig.ReferenceCount = Convert.ToUInt16(settings["RefCount"]);
            OldConfig.AlarmMotionFrames = Convert.ToUInt16(settings["RepeatMotionFramesToAlarm"]);
            OldConfig.AlarmResetFrames = Convert.ToUInt16(settings["RepeatNonMotionFramesToReset"]);
            OldConfig.PreAlarmFrames = Convert.ToUInt16(settings["RepeatMotionFramesForMotion"]);
            OldConfig.PreAlarmSeconds = Convert.ToUInt16(settings["PreMotion"]);
            OldConfig.PostAlarmFrames = Convert.ToUInt16(settings["RepeatNonMotionFramesForNonMotion"]);
            OldConfig.PostAlarmSeconds = Convert.ToUInt16(settings["PostMotion"]);

            // The in-camera or server-side choice is shown only for IP cameras.
            pnlIpMotion.Visibility = cam.IsIpCamera ? Visibility.Visible : Visibility.Collapsed;

            // When the IP row has no MotionDetectionDoneOnServer column, server-side detection is
            // taken as the opposite of in-camera detection. For other cameras both flags keep
            // whatever OldConfig already held.
            if (cam.IsIpCamera && ipInfo != null)
            {
                OldConfig.InCameraMotion = Convert.ToBoolean(ipInfo["MotionDetectionDoneInCamera"]);
                if (ipInfo.Table.Columns.Contains("MotionDetectionDoneOnServer"))
                    OldConfig.OnServerMotion = Convert.ToBoolean(ipInfo["MotionDetectionDoneOnServer"]);
                else
                    OldConfig.OnServerMotion = !Convert.ToBoolean(ipInfo["MotionDetectionDoneInCamera"]);
            }

            // Copies the loaded values into the controls. This also trims OldConfig's own mask to
            // the grid, as the setter describes.
            NewConfig = OldConfig;
        }

        /// <summary>
        /// Looks the camera up in two steps, over one connection. sp_GetCameraSummaryForCamera
        /// turns the camera ID into its name, and sp_GetCameraInputDetail uses the name to return
        /// the settings row. Only the first row of each result is used. Null comes back when no
        /// name is found or the detail result is empty.
        /// </summary>
        protected DataRow GetSettings(IDVRSystem system, ICamera cam)
        {
            using (clsMyConnection conn = new clsMyConnection(system.UseWindowsAuth))
            {
                conn.ServerIP = system.IPAddress;
                conn.UserName = system.Username;
                conn.Password = system.Password;
                string cameraName = string.Empty;
                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_GetCameraSummaryForCamera";
                    cmd.CommandTimeout = 10;
                    cmd.Parameters.Add("@CameraID", SqlDbType.Int).Value = cam.CameraID;
                    var set = conn.GetDataSet(cmd, true);
                    if (set != null && set.Tables.Count > 0)
                    {
                        foreach (DataRow row in set.Tables[0].Rows)
                        {
                            cameraName = Convert.ToString(row["CameraName"]);
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(cameraName))
                    return null;

                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_GetCameraInputDetail";
                    cmd.CommandTimeout = 10;
                    cmd.Parameters.Add("@CameraPortName", SqlDbType.NVarChar, 60).Value = cameraName;
                    var set = conn.GetDataSet(cmd, true);
                    if (set != null && set.Tables.Count > 0)
                    {
                        return set.Tables[0].Rows.Cast<DataRow>().FirstOrDefault();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Fetches every IP camera and filters them in memory with DataTable.Select. The int ID
        /// gives a numeric filter expression such as "CameraId = 12". The first match is returned,
        /// or null when there is none.
        /// </summary>
        protected DataRow GetIpInfo(IDVRSystem system, int cameraId)
        {
            using (clsMyConnection conn = new clsMyConnection(system.UseWindowsAuth))
            {
                conn.ServerIP = system.IPAddress;
                conn.UserName = system.Username;
                conn.Password = system.Password;
                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_GetIPCameras";
                    cmd.CommandTimeout = 10;
                    var set = conn.GetDataSet(cmd, true);
                    if (set != null && set.Tables.Count > 0)
                    {
                        return set.Tables[0].Select("CameraId = " + cameraId).FirstOrDefault();
                    }
                }
            }

            return null;
        }

        protected void SaveToDatabase(IDVRSystem system, DataRow settings)
        {
            using (clsMyConnection conn = new clsMyConnection(system.UseWindowsAuth))
            {
                conn.ServerIP = system.IPAddress;
                conn.UserName = system.Username;
                conn.Password = system.Password;
                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_Camera_update";
                    cmd.CommandTimeout = 10;
                    cmd.Parameters.Add("@CameraName", SqlDbType.NVarChar, 60).Value = settings["CameraName"];
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 256).Value = settings["Description"];
                    cmd.Parameters.Add("@DisplayText", SqlDbType.NVarChar, 40).Value = settings["DisplayText"];
                    cmd.Parameters.Add("@VideoInputNumber", SqlDbType.SmallInt).Value = settings["VideoInputNumber"];
                    cmd.Parameters.Add("@TimeDisplayX", SqlDbType.Int).Value = settings["TimeDisplayX"];
                    cmd.Parameters.Add("@TimeDisplayY", SqlDbType.Int).Value = settings["TimeDisplayY"];
                    cmd.Parameters.Add("@TimeDisplayOn", SqlDbType.Bit).Value = settings["TimeDisplayOn"];
                    cmd.Parameters.Add("@DateDisplayX", SqlDbType.Int).Value = settings["DateDisplayX"];
                    cmd.Parameters.Add("@DateDisplayY", SqlDbType.Int).Value = settings["DateDisplayY"];
                    cmd.Parameters.Add("@DateDisplayOn", SqlDbType.Bit).Value = settings["DateDisplayOn"];
                    cmd.Parameters.Add("@TextDisplayX", SqlDbType.Int).Value = settings["TextDisplayX"];
                    cmd.Parameters.Add("@TextDisplayY", SqlDbType.Int).Value = settings["TextDisplayY"];
                    cmd.Parameters.Add("@TextDisplayOn", SqlDbType.Bit).Value = settings["TextDisplayOn"];
                    // The parameter holds 416 characters; a 23 x 15 mask needs 345.
                    cmd.Parameters.Add("@ImageMask", SqlDbType.Char, 416).Value = settings["ImageMask"];
                    cmd.Parameters.Add("@MaxDiskStorageSpace", SqlDbType.Int).Value = settings["MaxDiskStorageSpace"];
                    cmd.Parameters.Add("@NormalImageSize", SqlDbType.Int).Value = settings["NormalImageSize"];
                    cmd.Parameters.Add("@AlarmImageSize", SqlDbType.Int).Value = settings["AlarmImageSize"];
                    cmd.Parameters.Add("@FastStorageRate", SqlDbType.Int).Value = settings["FastStorageRate"];
                    cmd.Parameters.Add("@MediumStorageRate", SqlDbType.Int).Value = settings["MediumStorageRate"];
                    cmd.Parameters.Add("@SlowStorageRate", SqlDbType.Int).Value = settings["SlowStorageRate"];
                    cmd.Parameters.Add("@MotionSensitivityChange", SqlDbType.SmallInt).Value = settings["MotionSensitivityChange"];
                    cmd.Parameters.Add("@MotionAreaChange", SqlDbType.SmallInt).Value = settings["MotionAreaChange"];
                    cmd.Parameters.Add("@RefCount", SqlDbType.SmallInt).Value = settings["RefCount"];
                    cmd.Parameters.Add("@RepeatMotionFramesToAlarm", SqlDbType.SmallInt).Value = settings["RepeatMotionFramesToAlarm"];
                    cmd.Parameters.Add("@CachedPreAlarmTime", SqlDbType.Int).Value = settings["CachedPreAlarmTime"];
                    cmd.Parameters.Add("@ArchiveAll", SqlDbType.Bit).Value = settings["ArchiveAll"];
                    cmd.Parameters.Add("@ArchiveAlarms", SqlDbType.Bit).Value = settings["ArchiveAlarms"];
                    cmd.Parameters.Add("@Active", SqlDbType.Bit).Value = settings["Active"];
                    cmd.Parameters.Add("@ChangedFlag", SqlDbType.Bit).Value = settings["ChangedFlag"];
                    cmd.Parameters.Add("@NormalFileRetensionDays", SqlDbType.Int).Value = settings["NormalFileRetensionDays"];
                    cmd.Parameters.Add("@AlarmFileRetensionDays", SqlDbType.Int).Value = settings["AlarmFileRetensionDays"];
                    cmd.Parameters.Add("@Hue", SqlDbType.SmallInt).Value = settings["Hue"];
                    cmd.Parameters.Add("@Saturation", SqlDbType.SmallInt).Value = settings["Saturation"];
                    cmd.Parameters.Add("@Brightness", SqlDbType.SmallInt).Value = settings["Brightness"];
                    cmd.Parameters.Add("@Contrast", SqlDbType.SmallInt).Value = settings["Contrast"];
                    cmd.Parameters.Add("@Sharpness", SqlDbType.SmallInt).Value = settings["Sharpness"];
                    cmd.Parameters.Add("@Compmono", SqlDbType.SmallInt).Value = settings["Compmono"];
                    cmd.Parameters.Add("@SyncMode", SqlDbType.SmallInt).Value = settings["SyncMode"];
                    cmd.Parameters.Add("@Gain", SqlDbType.SmallInt).Value = settings["Gain"];
                    cmd.Parameters.Add("@RestrictedView", SqlDbType.Bit).Value = settings["RestrictedView"];
                    cmd.Parameters.Add("@AreaId", SqlDbType.Int).Value = settings["AreaId"];
                    cmd.Parameters.Add("@PTZCamera", SqlDbType.Bit).Value = settings["PTZCamera"];
                    cmd.Parameters.Add("@CameraId", SqlDbType.Int).Value = settings["CameraId"];
                    cmd.Parameters.Add("@VideoDeviceInputId", SqlDbType.Int).Value = settings["VideoDeviceInputId"];
                    cmd.Parameters.Add("@LocationId", SqlDbType.Int).Value = settings["LocationId"];
                    // Always false here, whatever the row holds.
                    cmd.Parameters.Add("@SetAsDefault", SqlDbType.Bit).Value = false;
                    cmd.Parameters.Add("@Disabled", SqlDbType.Bit).Value = settings["Disabled"];
                    cmd.Parameters.Add("@ContinuousScale", SqlDbType.Int).Value = settings["ContinuousScale"];
                    cmd.Parameters.Add("@PreMotion", SqlDbType.Int).Value = settings["PreMotion"];
                    cmd.Parameters.Add("@PostMotion", SqlDbType.Int).Value = settings["PostMotion"];
                    cmd.Parameters.Add("@RepeatMotionFramesForMotion", SqlDbType.SmallInt).Value = settings["RepeatMotionFramesForMotion"];
                    cmd.Parameters.Add("@RepeatNonMotionFramesForNonMotion", SqlDbType.SmallInt).Value = settings["RepeatNonMotionFramesForNonMotion"];
                    cmd.Parameters.Add("@RepeatNonMotionFramesToReset", SqlDbType.SmallInt).Value = settings["RepeatNonMotionFramesToReset"];
                    cmd.Parameters.Add("@PTZAddress", SqlDbType.SmallInt).Value = settings["PTZAddress"];
                    cmd.Parameters.Add("@PTZSerialInputId", SqlDbType.Int).Value = settings["PTZSerialInputDeviceId"];
                    // The local machine's IP address is sent with the change.
                    cmd.Parameters.Add("@UserTCPIP", SqlDbType.NVarChar, 50).Value = NetworkUtility.MyIPAddress;
                    cmd.Parameters.Add("@UserX", SqlDbType.Int).Value = settings["UserX"];
                    cmd.Parameters.Add("@UserY", SqlDbType.Int).Value = settings["UserY"];
                    cmd.Parameters.Add("@UserXYON", SqlDbType.Bit).Value = settings["UserXYON"];
                    cmd.Parameters.Add("@Progressive", SqlDbType.Bit).Value = settings["ProgressiveScan"];
                    cmd.Parameters.Add("@ResolutionFast", SqlDbType.SmallInt).Value = settings["ResolutionHigh"];
                    cmd.Parameters.Add("@ResolutionMedium", SqlDbType.SmallInt).Value = settings["ResolutionMedium"];
                    cmd.Parameters.Add("@ResolutionLow", SqlDbType.SmallInt).Value = settings["ResolutionLow"];
                    cmd.Parameters.Add("@ImageQualityFast", SqlDbType.SmallInt).Value = settings["ImageQualityFast"];
                    cmd.Parameters.Add("@ImageQualityMedium", SqlDbType.SmallInt).Value = settings["ImageQualityMedium"];
                    cmd.Parameters.Add("@ImageQualitySlow", SqlDbType.SmallInt).Value = settings["ImageQualitySlow"];

                    // The six analytics parameters are sent only when CheckDBVersion accepts the
                    // database version, and in that case the row must contain those columns.
                    if (IntegralApplication.CheckDBVersion(system, "7.3.0.0"))
                    {
                        cmd.Parameters.Add("@AnalyticFramesToAlarm", SqlDbType.SmallInt).Value = settings["AnalyticFramesToAlarm"];
                        cmd.Parameters.Add("@NonAnalyticFramesToReset", SqlDbType.SmallInt).Value = settings["NonAnalyticFramesToReset"];
                        cmd.Parameters.Add("@AnalyticFramesForAnalytics", SqlDbType.SmallInt).Value = settings["AnalyticFramesForAnalytics"];
                        cmd.Parameters.Add("@PreAnalytics", SqlDbType.SmallInt).Value = settings["PreAnalytics"];
                        cmd.Parameters.Add("@PostAnalytics", SqlDbType.SmallInt).Value = settings["PostAnalytics"];
                        cmd.Parameters.Add("@NonAnalyticFramesToNonAnalytics", SqlDbType.SmallInt).Value = settings["NonAnalyticFramesToNonAnalytics"];
                    }

                    cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.Int, 4).Direction = ParameterDirection.Output; // Return
                    cmd.ExecuteNonQuery();
                }
            }
        }

        protected void SaveIpInfoToDatabase(IDVRSystem system, DataRow settings)
        {
            using (clsMyConnection conn = new clsMyConnection(system.UseWindowsAuth))
            {
                conn.ServerIP = system.IPAddress;
                conn.UserName = system.Username;
                conn.Password = system.Password;
                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                    // Checked once and used for both version-dependent parameters below.
                    bool supportsAnalytics = IntegralApplication.CheckDBVersion(system, "7.3.0.0");

                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_UpdateIPCamera";
                    cmd.CommandTimeout = 10;
                    // @InputNumber reads the InputNumber1 column, while @IPInputNumber further
                    // down reads InputNumber.
                    cmd.Parameters.Add("@InputNumber", SqlDbType.SmallInt).Value = settings["InputNumber1"];
                    cmd.Parameters.Add("@VideoInputDeviceID", SqlDbType.Int).Value = settings["VideoInputDeviceID"];
                    cmd.Parameters.Add("@ComputerID", SqlDbType.Int).Value = settings["ComputerID"];
                    cmd.Parameters.Add("@IPTypeID", SqlDbType.Int).Value = settings["IPType"];
                    cmd.Parameters.Add("@IPAddress", SqlDbType.Char, 15).Value = settings["IPAddress"];
                    cmd.Parameters.Add("@PortNumber", SqlDbType.Int).Value = settings["PortNumber"];
                    cmd.Parameters.Add("@CameraName", SqlDbType.NVarChar, 64).Value = settings["CameraName"];
                    cmd.Parameters.Add("@OriginalIPAddress", SqlDbType.Char, 15).Value = settings["IPAddress"];
                    cmd.Parameters.Add("@OriginalCameraID", SqlDbType.Int).Value = settings["CameraID"];
                    cmd.Parameters.Add("@EventPortNumber", SqlDbType.Int).Value = settings["EventPortNumber"];
                    cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 30).Value = settings["UserName"];
                    cmd.Parameters.Add("@Password", SqlDbType.NVarChar, 30).Value = settings["Password"];
                    cmd.Parameters.Add("@Width", SqlDbType.Int).Value = settings["Width"];
                    cmd.Parameters.Add("@Height", SqlDbType.Int).Value = settings["Height"];
                    cmd.Parameters.Add("@FrameRate", SqlDbType.Int).Value = settings["FrameRate"];
                    cmd.Parameters.Add("@Active", SqlDbType.Bit).Value = settings["Active"];
                    cmd.Parameters.Add("@IPInputNumber", SqlDbType.Int).Value = settings["InputNumber"];
                    cmd.Parameters.Add("@Quality", SqlDbType.SmallInt).Value = settings["Quality"];
                    cmd.Parameters.Add("@UserIP", SqlDbType.NVarChar, 50).Value = NetworkUtility.MyIPAddress;
                    cmd.Parameters.Add("@MotionDetectionDoneInCamera", SqlDbType.Bit).Value = settings["MotionDetectionDoneInCamera"];

                    if (supportsAnalytics)
                        cmd.Parameters.Add("@AnalyticDetectionDoneInCamera", SqlDbType.Bit).Value = settings["AnalyticDetectionDoneInCamera"];

                    cmd.Parameters.Add("@CompressionTypeId", SqlDbType.Int).Value = settings["CompressionTypeId"];
                    cmd.Parameters.Add("@RTSPTunneling", SqlDbType.Int).Value = settings["RTSPTunneling"];
                    cmd.Parameters.Add("@StreamNumber", SqlDbType.Int).Value = settings["StreamNumber"];
                    cmd.Parameters.Add("@CustomUrl", SqlDbType.NVarChar, 512).Value = settings["CustomUrl"];
                    cmd.Parameters.Add("@RecordAudio", SqlDbType.Bit).Value = settings["RecordAudio"];
                    cmd.Parameters.Add("@AudioPort", SqlDbType.Int).Value = settings["AudioPort"];

                    // The server-side flag is sent as an Int, and only when the analytics version
                    // check passes; SaveSettings sets the column only when it exists.
                    if (supportsAnalytics)
                        cmd.Parameters.Add("@MotionDetectionDoneOnServer", SqlDbType.Int).Value = settings["MotionDetectionDoneOnServer"];

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Makes the saved config the recorder's live hardware config. A running test's tester is
        /// told to Save first, so its Dispose does not write the pre-test config over the new one.
        /// </summary>
        protected void UpdateSystem(IDVRSystem system, ICamera cam, MotionConfig motionConfig)
        {
            if (_tester != null) 
            {
                _tester.Save();
                _tester.Dispose();
                _tester = null;
            }
            // ApplyWithoutReset writes the config and clears the remembered original. Disposing it
            // at the end of the using block therefore reconnects but restores nothing.
            using (ConfigTester.ApplyWithoutReset(system, cam, motionConfig))
            {
            }
        }

        /// <summary>
        /// Applies motion settings to the recorder's hardware config over an RVConnection. On
        /// Dispose it writes back the config it found there, unless Save was called first. Each
        /// operation opens its own connection, using credentials copied from the system when the
        /// tester is constructed.
        /// </summary>
        class ConfigTester : IDisposable
        {
            private Integral.Rview.RViewInvoke.HWCONFIG? _originalConfig;
            private int _port;
            private string _ipAddress;
            private string _username;
            private string _password;

            /// <summary>
            /// Forgetting the original is what keeps the applied settings, because Dispose restores
            /// only when an original is remembered.
            /// </summary>
            public void Save()
            {
                _originalConfig = null;
            }

            public static ConfigTester ApplyWithoutReset(IDVRSystem system, ICamera cam, MotionConfig motionConfig)
            {
                var rv = new ConfigTester(system, cam, motionConfig);
                rv.Save();
                return rv;
            }

            /// <summary>
            /// Reads the camera's hardware config by camera number, keeps it as the original and
            /// writes a copy with the motion fields replaced. If the connection fails or no config
            /// comes back, nothing is written and no original is kept. Only the mask, area,
            /// sensitivity, reference count and pre- and post-alarm seconds reach the hardware; the
            /// frame counts stay in the database only.
            /// </summary>
            public ConfigTester(IDVRSystem system, ICamera cam, MotionConfig motionConfig)
            {
                _port = system.Port;
                _ipAddress = system.IPAddress;
                _username = system.Username;
                _password = system.Password;

                using (Integral.Rview.RVConnection rview = new Integral.Rview.RVConnection())
                {
                    if (!rview.Connect(_ipAddress, _port, _username, _password))
                        return;

                    _originalConfig = rview.GetHardwareConfig(cam.Number);

                    if (!_originalConfig.HasValue)
                        return;

                    // A copy of the struct is edited, so _originalConfig keeps the values read
                    // from the recorder.
                    var newConfig = _originalConfig.Value;

                    newConfig.dwMotionMask = MotionMaskToHWMotionMask(motionConfig.MotionMask);
                    newConfig.wPercentArea = motionConfig.MotionArea;
                    newConfig.wPostSeconds = motionConfig.PostAlarmSeconds;
                    newConfig.wPreSeconds = motionConfig.PreAlarmSeconds;
                    newConfig.wRefCount = motionConfig.ReferenceCount;
                    newConfig.wSensitivity = motionConfig.MotionSensitivity;

                    rview.SetHardwareConfig(newConfig);
                }
            }

            /// <summary>
            /// Turns a motion mask string (a string of 1's and 0's) into an array representing the HWCONFIG.dwMotionMask.
            /// </summary>
            /// <param name="motionMask">A string of 1's and 0's represeting a motion mask, ie: 1111111111111111</param>
            /// <returns>An array of ints that represent the motion mask</returns>
            private static uint[] MotionMaskToHWMotionMask(string motionMask)
            {
                // Packs each mask row into one uint, most significant bit first: column x sets bit
                // 31 - x, so a row starting "1100" followed by zeros becomes 0xC0000000. The width
                // is worked out as in the NewConfig setter: 23 when the length divides by 23,
                // otherwise 22. Rows past the mask's height stay 0 in the 24-entry array.
                uint[] rv = new uint[24];
                int iX = motionMask.Length % 23 == 0 ? 23 : 22;
                int iY = motionMask.Length / iX;

                for (int y = 0; y < iY; y++)
                {
                    for (int x = 0; x < iX; x++)
                    {
                        // Index in row-major order; in a 22-wide mask, row 2, column 5 is index 2
                        // * 22 + 5 = 49.
                        int i = y * iX + x;
                        bool bBit = motionMask.Substring(i, 1) == "1";
                        if (bBit)
                        {
                            rv[y] |= (uint)1 << (31 - x);
                        }
                    }
                }

                return rv;
            }

            /// <summary>
            /// Restores the remembered original over a new connection. When Save was called, or the
            /// constructor never read a config, it only connects and disconnects.
            /// </summary>
            public void Dispose()
            {
                using (Integral.Rview.RVConnection rview = new Integral.Rview.RVConnection())
                {
                    if (!rview.Connect(_ipAddress, _port, _username, _password))
                        return;
                    if (_originalConfig.HasValue)
                        rview.SetHardwareConfig(_originalConfig.Value);
                }
            }
        }

        #endregion
        #region Motion Config Class
        /// <summary>
        /// Holds the settings of the motion mask page
        /// </summary>
        protected class MotionConfig : ICloneable
        {
            /// <summary>
            /// The string in the form of "0101010101"
            /// </summary>
            /// <example>
            /// 0000000001100000000000000000000000000011111100011111111100000101
            /// </example>
            public string MotionMask { get; set; }
            /// <summary>
            /// Area and sensitivity hold 100 times the decimal shown in the page; the other counts
            /// hold the numbers as entered.
            /// </summary>
            public ushort MotionArea { get; set; }
            public ushort MotionSensitivity { get; set; }
            public ushort ReferenceCount { get; set; }
            public ushort AlarmMotionFrames { get; set; }
            public ushort AlarmResetFrames { get; set; }
            public ushort PreAlarmFrames { get; set; }
            public ushort PreAlarmSeconds { get; set; }
            public ushort PostAlarmFrames { get; set; }
            public ushort PostAlarmSeconds { get; set; }
            /// <summary>
            /// Where motion detection runs for an IP camera; the page keeps these two opposite.
            /// </summary>
            public bool InCameraMotion { get; set; }
            public bool OnServerMotion { get; set; }

            #region ICloneable Members

            /// <summary>
            /// Member-wise copy; every member is a value type or an immutable string, so the copy
            /// shares nothing that can change.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }

            #endregion

            /// <summary>
            /// Compares every setting except OnServerMotion. The page keeps that flag opposite to
            /// InCameraMotion, so a change to it still shows up through InCameraMotion.
            /// </summary>
            public override bool Equals(object obj)
            {
                MotionConfig rhs = obj as MotionConfig;
                if (rhs == null)
                    return false;
                return this.MotionArea == rhs.MotionArea &&
                    this.MotionMask == rhs.MotionMask &&
                    this.MotionSensitivity == rhs.MotionSensitivity &&
                    this.PostAlarmFrames == rhs.PostAlarmFrames &&
                    this.PostAlarmSeconds == rhs.PostAlarmSeconds &&
                    this.PreAlarmFrames == rhs.PreAlarmFrames &&
                    this.PreAlarmSeconds == rhs.PreAlarmSeconds &&
                    this.ReferenceCount == rhs.ReferenceCount &&
                    this.InCameraMotion == rhs.InCameraMotion &&
                    this.AlarmMotionFrames == rhs.AlarmMotionFrames &&
                    this.AlarmResetFrames == rhs.AlarmResetFrames;
            }

            /// <summary>
            /// XOR over fields that Equals also compares, so configs that are equal under Equals
            /// get the same hash.
            /// </summary>
            public override int GetHashCode()
            {
                return MotionArea ^
                    MotionMask.GetHashCode() ^
                    MotionSensitivity ^
                    PostAlarmFrames ^
                    PostAlarmSeconds ^
                    PreAlarmFrames ^
                    PreAlarmSeconds ^
                    ReferenceCount ^
                    InCameraMotion.GetHashCode();
            }
        }
        #endregion

        #region Motion Test
        /// <summary>
        /// Counters shown during a motion test. OnNewSampleReceived updates them, and
        /// ResetMotionStats sets them back to 0.
        /// </summary>
        public static readonly DependencyProperty MaxConsecutiveFramesProperty = DependencyProperty.Register("MaxConsecutiveFrames", typeof(uint), typeof(MotionMaskPageContent));
        public uint MaxConsecutiveFrames
        {
            get { return (uint)GetValue(MaxConsecutiveFramesProperty); }
            set { SetValue(MaxConsecutiveFramesProperty, value); }
        }

        public static readonly DependencyProperty ConsecutiveFramesProperty = DependencyProperty.Register("ConsecutiveFrames", typeof(uint), typeof(MotionMaskPageContent));
        public uint ConsecutiveFrames
        {
            get { return (uint)GetValue(ConsecutiveFramesProperty); }
            set { SetValue(ConsecutiveFramesProperty, value); }
        }

        public static readonly DependencyProperty TotalMotionFramesProperty = DependencyProperty.Register("TotalMotionFrames", typeof(uint), typeof(MotionMaskPageContent));
        public uint TotalMotionFrames
        {
            get { return (uint)GetValue(TotalMotionFramesProperty); }
            set { SetValue(TotalMotionFramesProperty, value); }
        }

        public static readonly DependencyProperty TotalNonMotionFramesProperty = DependencyProperty.Register("TotalNonMotionFrames", typeof(uint), typeof(MotionMaskPageContent));
        public uint TotalNonMotionFrames
        {
            get { return (uint)GetValue(TotalNonMotionFramesProperty); }
            set { SetValue(TotalNonMotionFramesProperty, value); }
        }

        public static readonly DependencyProperty TotalFramesProperty = DependencyProperty.Register("TotalFrames", typeof(uint), typeof(MotionMaskPageContent));
        public uint TotalFrames
        {
            get { return (uint)GetValue(TotalFramesProperty); }
            set { SetValue(TotalFramesProperty, value); }
        }

        /// <summary>
        /// Whether the previous sample showed motion. OnNewSampleReceived uses it to extend the
        /// current run before replacing it with the new sample's result.
        /// </summary>
        public bool LastFrameMotion { get; set; }

        /// <summary>
        /// Set by StartTestingMotion and cleared by StopTestingMotion; btnStartStop_Click reads it
        /// to choose which of the two to call.
        /// </summary>
        public bool IsTestingMotion { get; set; }

        /// <summary>
        /// Subscribes to the video stream's samples and locks mask editing. It then applies the
        /// current unsaved values to the recorder through a new ConfigTester, so their effect can
        /// be watched live. StopTestingMotion or Dispose later undoes the hardware change.
        /// </summary>
        public void StartTestingMotion()
        {
            IStreamRenderInfo info = StreamRenderInfo;
            if (info == null || DvrSystem == null) return;

            info.NewSampleReceived += new NewSampleDelegate(OnNewSampleReceived);
            IsTestingMotion = true;
            SetUI(!IsTestingMotion);
            _tester = new ConfigTester(DvrSystem, CurrentCamera, NewConfig);
            ResetMotionStats();
        }

        /// <summary>
        /// Turns mask editing on or off: the overlay control and the clear and invert buttons.
        /// </summary>
        private void SetUI(bool enabled)
        {
            MotionMaskControl control = MotionMaskControl;
            if (control != null)
            {
                control.Enabled = enabled;
            }
            btnClearMask.IsEnabled = enabled;
            btnInvertMask.IsEnabled = enabled;
        }

        /// <summary>
        /// Disposing the tester writes the pre-test hardware config back, unless UpdateSystem
        /// already kept the tested settings. Removing a newly created delegate works because
        /// delegates to the same method on the same instance compare equal. With no video stream,
        /// only the flag is cleared.
        /// </summary>
        public void StopTestingMotion()
        {
            IsTestingMotion = false;
            IStreamRenderInfo info = StreamRenderInfo;
            if (info == null) return;
            SetUI(!IsTestingMotion);
            if (_tester != null)
            {
                _tester.Dispose();
                _tester = null;
            }
            info.NewSampleReceived -= new NewSampleDelegate(OnNewSampleReceived);
        }

        public void ResetMotionStats()
        {
            MaxConsecutiveFrames = 0;

            ConsecutiveFrames = 0;
            TotalMotionFrames = 0;
            TotalNonMotionFrames = 0;
            TotalFrames = 0;
        }

        /// <summary>
        /// Samples whose extended data is not an int array are ignored. The ints are turned back
        /// into bytes in machine byte order; the first four bytes give the structure size, and the
        /// bytes are deserialized into DSIMAGEINFO.
        /// </summary>
        private void OnNewSampleReceived(int ChannelType, int SampleNumber, int SampleSize, decimal SampleTime, object vtExtendedData)
        {
            if (!(vtExtendedData is int[])) return;
            var eData = (vtExtendedData as int[]).SelectMany(item => BitConverter.GetBytes(item)).ToArray();
            var ex = new Integral.SampleExtraData.DSIMAGEINFO();
            var size = (int)BitConverter.ToUInt32(eData, 0);
            ex = Integral.Common.Raw.Deserialize<Integral.SampleExtraData.DSIMAGEINFO>(eData, 0, size);

            // The run counter grows on the frame after a motion frame and drops to 0 on a
            // non-motion frame. For frames M, M, M, N it reads 0, 1, 2, then 3 before resetting,
            // so MaxConsecutiveFrames reaches 3 only when the fourth frame arrives.
            TotalFrames ++;

            if (LastFrameMotion)
            {
                ConsecutiveFrames ++;
                if (ConsecutiveFrames > MaxConsecutiveFrames)
                    MaxConsecutiveFrames = ConsecutiveFrames;
            }

            // A frame counts as motion when dwMaxSeqMotionFrames is non-zero.
            LastFrameMotion = ex.dwMaxSeqMotionFrames != 0;

            if (LastFrameMotion)
                TotalMotionFrames ++;
            else
            {
                TotalNonMotionFrames ++;
                ConsecutiveFrames = 0;
            }

        }
        #endregion
        #region Event Handlers
        private void btnClearMask_Click(object sender, RoutedEventArgs e)
        {
            MotionMaskControl.ClearMask();
        }

        private void btnInvertMask_Click(object sender, RoutedEventArgs e)
        {
            MotionMaskControl.InvertMask();
        }

        /// <summary>
        /// Acts as a toggle between starting and stopping the test, decided by IsTestingMotion.
        /// </summary>
        private void btnStartStop_Click(object sender, RoutedEventArgs e)
        {
            if (!IsTestingMotion)
                StartTestingMotion();
            else
                StopTestingMotion();
        }

        /// <summary>
        /// Switches the page to the newly selected camera. Users without the SURVEYOR_DASHBOARD
        /// right get the dashboard closed instead. Nothing happens when the selected camera is
        /// already the current one, which includes both being null.
        /// </summary>
        private void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var system = DvrSystem;
            if (system != null && !system.UserRights.HasRight(system, UserRightList.SURVEYOR_DASHBOARD))
            {
                ApplicationTaskHelpers.GetOutputManager(App.IntegralApplication, null).CloseDashboard();
                return;
            }

            if (CurrentCamera == SelectedCamera)
                return;

            // Unsaved edits are offered for saving while CurrentCamera and CurrentItem still point
            // at the old camera. Answering No drops them, because LoadSettings later replaces the
            // control values.
            if (CurrentCamera != null && StreamRenderInfo != null && HasChanges)
            {
                var commands = new TaskDialog();
                commands.Commands.Add(DialogCommands.Yes);
                commands.Commands.Add(DialogCommands.No);
                commands.DefaultCommand = DialogCommands.Yes.Name;
                commands.ShowInTaskbar = false;
                commands.Width = 400;
                commands.Title = Properties.Resources.MotionMask_ConfirmUnsavedChangesTitle;
                commands.MainInstruction = Properties.Resources.MotionMask_ConfirmUnsavedChanges;
                commands.Icon = App.CreateImageSource("Question_Image.png");

                string result = null;
                Window owner = ApplicationTaskHelpers.GetWindowOrDefault(this);
                if (owner != null)
                    result = commands.ShowDialog(owner, System.Windows.WindowStartupLocation.CenterOwner);
                else
                    result = commands.ShowDialog(WindowStartupLocation.CenterScreen);
                if (result == DialogCommands.Yes.Name)
                {
                    using (var cursor = new CursorChanger(Cursors.Wait))
                    {
                        SaveSettings();
                    }
                }
            }

            // The order matters here. The test and overlay are torn down while CurrentItem still
            // points at the old item, because StreamRenderInfo and MotionMaskControl are read
            // through it. Only then are the current item and camera replaced.
            StopTestingMotion();
            DisableMotionMask();

            CurrentCamera = SelectedCamera;
            CurrentItem = SelectedItem;

            // The overlay is attached before LoadSettings, so that the NewConfig setter finds the
            // control to size and fill.
            EnableMotionMask();

            if (CurrentCamera == null)
            {
                btnClearMask.IsEnabled = false;
                btnInvertMask.IsEnabled = false;
                btnStartStop.IsEnabled = false;
            }
            else
            {
                btnClearMask.IsEnabled = true;
                btnInvertMask.IsEnabled = true;
                btnStartStop.IsEnabled = true;

                using (var cursor = new CursorChanger(Cursors.Wait))
                {
                    LoadSettings();
                }
            }
        }
        #endregion
        #region Utility Functions
        /// <summary>
        /// Disposes any control left in the item's Tag, turns on the motion-mask overlay of the
        /// video stream and attaches a new MotionMaskControl through Tag, then refreshes the task
        /// bar. Without a video stream or overlay, the item is left with an empty Tag.
        /// </summary>
        protected void EnableMotionMask()
        {
            if (CurrentItem == null)
                return;

            CleanupTag();

            IStreamRenderInfo info = StreamRenderInfo;
            if (info == null || info.VideoOverlay == null)
                return;

            info.VideoOverlay.EnabledItems |= VideoOverlayItems.MotionMask;

            var control = new MotionMaskControl();
            control.MaskChanged += OnMaskChanged;
            CurrentItem.Tag = control;
            control.RenderInfo = info;
            control.Enabled = true;
            control.Visible = true;
            (App.IntegralApplication.OutputManager as OutputManager).TaskBar.UpdateTasks();
        }

        /// <summary>
        /// Reverse of EnableMotionMask. For streams flagged IsDragonflyCamera the mask is cleared
        /// before the control is disposed. The overlay flag is removed by AND with its complement,
        /// so other overlay items stay on.
        /// </summary>
        protected void DisableMotionMask()
        {
            if (CurrentItem == null)
                return;

            IStreamRenderInfo info = StreamRenderInfo;
            if (info != null && info.IsDragonflyCamera)
            {
                if (MotionMaskControl != null)
                    MotionMaskControl.ClearMask();
            }

            CleanupTag();
            if (info == null || info.VideoOverlay == null)
                return;

            info.VideoOverlay.EnabledItems &= ~VideoOverlayItems.MotionMask;

            (App.IntegralApplication.OutputManager as OutputManager).TaskBar.UpdateTasks();
        }

        /// <summary>
        /// Tag is cleared before Dispose, so MotionMaskControl already reads null while the old
        /// control is being disposed. A tag that is not IDisposable is dropped without disposal.
        /// </summary>
        protected void CleanupTag()
        {
            if (CurrentItem == null)
                return;

            IDisposable old = CurrentItem.Tag as IDisposable;
            CurrentItem.Tag = null;
            if (old != null)
                old.Dispose();
        }

        /// <summary>
        /// Makes WPF commands re-run their CanExecute checks after each mask edit.
        /// </summary>
        protected void OnMaskChanged(object sender, EventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Restores the recorder's pre-test config, removes the overlay and unsubscribes from the
        /// panel. It does not offer to save unsaved edits.
        /// </summary>
        public void Dispose()
        {
            StopTestingMotion();
            DisableMotionMask();

            Panel.SelectionChanged -= OnSelectionChanged;
        }
        #endregion
    }
}
