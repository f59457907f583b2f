/*
 * Shows a context menu of a camera's named PTZ presets and moves the camera to the preset the user
 * picks. CanExecute searches the single selected render panel item for a stream that has both a
 * video overlay and PTZ control and is a camera. It stores that stream in _camera and loads its
 * preset names from the DVR system's database into _presetNames, returning true for the first such
 * camera with stored presets. OnExecute and the click handler read those fields, so CanExecute
 * must have run on the same selection first. A click maps the chosen name back to a number with a
 * second stored procedure call and passes it to PresetCall.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Syraro.Properties;
using dalteVia;
using System.Data;
using System.Data.SqlClient;

namespace Syraro.Tasks
{
    class PresetFavoritesTask : ApplicationTaskBase
    {
        IntegralApplication _application;
        IContextManager _mgr;
        /// <summary>
        /// CanExecute writes _presetNames and _camera, and they are read when the menu is built and
        /// clicked; they keep the last camera tried even when CanExecute returns false.
        /// </summary>
        string[] _presetNames = null;
        ICamera _camera = null;

        public PresetFavoritesTask()
        {
            this.Name = Resources.PresetFavorites_Name;
            this.Category = Resources.Category_TabItem;
            this.Description = Resources.PresetFavorites_Description;
            this.Image = App.CreateImageSource("PresetFavorites_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // If no output context, can't execute.
            var outputMgr = ApplicationTaskHelpers.GetContextManager(CONTEXT_OUTPUT, application, specificContext);
            if (outputMgr == null)
                return false;

            // Only a single selected render panel item.
            var items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, outputMgr, true);
            if (items.Length == 1)
            {
                foreach (var rsi in items[0].StreamRenderInfos)
                {
                    if (rsi.VideoOverlay != null && rsi.PTZControl != null)
                    {
                        _camera = rsi.Stream as ICamera;
                        if (_camera != null)
                        {
                            // Each evaluation queries the database. A camera with no stored
                            // presets yields null, and the search moves on to the item's remaining
                            // render infos.
                            _presetNames = GetCameraPresets();

                            if (_presetNames != null)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
        
        protected override void OnExecute(IntegralApplication application)
        {
            if (application == null)
                return;

            IContextManager contextManager = null;
            if (application != null)
            {
                // The menu opens only once the output context exists; its items come from the
                // _presetNames set during CanExecute.
                if (!application.ContextManagers.TryGetValue(CONTEXT_OUTPUT, out contextManager))
                    return;

                _application = application;
                _mgr = contextManager;
                ShowContextMenu();
            }
        }

        private void ShowContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu();

            // Add a menu item for each preset.
            foreach (var presetName in _presetNames)
            {
                 contextMenu.Items.Add(CreateMenuItem(presetName));
            }

            // StaysOpen false lets a click elsewhere dismiss the menu, and MousePoint placement
            // opens it at the cursor; IsOpen is set last so the menu shows with these settings
            // already applied.
            contextMenu.StaysOpen = false;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            contextMenu.IsOpen = true;
        }

        private MenuItem CreateMenuItem(string presetName)
        {
            var menuItem = new MenuItem();
            menuItem.Header = presetName;

            menuItem.Click += MenuItem_Clicked;

            return menuItem;
        }

        void MenuItem_Clicked(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                // Call the Preset Number
                int presetNumber = GetPresetNumber(menuItem.Header.ToString());

                // GetPresetNumber returns -1 when no row matches, so an unknown name calls no
                // preset.
                if (presetNumber >= 0)
                {
                   _camera.PTZControl.PresetCall(presetNumber);
                }

            }
        }

        public int GetPresetNumber(string presetName)
        {
            int presetID = -1;
            IDVRSystem dvrSystem = null;
            ICamera camera = _camera;
            if (camera != null && camera.Source != null && camera.Source is IRecorder)
            {
                dvrSystem = (camera.Source as IRecorder).DVRSystem;
            }
            // The connection uses the DVR system's address and credentials, with Windows
            // authentication when the system asks for it. The using blocks dispose both the
            // connection and the command.
            using (clsMyConnection conn = new clsMyConnection(dvrSystem.UseWindowsAuth))
            {
                conn.ServerIP = dvrSystem.IPAddress;
                conn.UserName = dvrSystem.Username;
                conn.Password = dvrSystem.Password;
                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                      cmd.CommandType = CommandType.StoredProcedure;
                     cmd.CommandText = "sp_UpdateCameraPresets";
                     cmd.CommandTimeout = 10;
                     cmd.Parameters.Add("@CameraId", SqlDbType.Int).Value = camera.CameraID;
                     cmd.Parameters.Add("@PresetName", SqlDbType.NVarChar).Value = presetName;
                     cmd.Parameters.Add("@Action", SqlDbType.NVarChar).Value = "SELECT";
               
               
                    System.Data.DataSet ds = conn.GetDataSet(cmd, true);

                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // Only the first row is read, so if several presets share a name the first
                        // one returned wins. Convert.ToInt16 narrows the ID to a short: a presetID
                        // of 12 gives 12, and a value outside the short range throws.
                        foreach (System.Data.DataRow reader in ds.Tables[0].Rows)
                        {
                            presetID = Convert.ToInt16(reader["presetID"]);
                            break;
                        }
                    }
                }

            }

            return presetID;
        }

        public string[] GetCameraPresets()
        {
            IDVRSystem dvrSystem = null;
            ICamera camera = _camera;
            if (camera != null && camera.Source != null && camera.Source is IRecorder)
            {
                dvrSystem = (camera.Source as IRecorder).DVRSystem;
            }

            if (dvrSystem == null)
                return null;

            using (clsMyConnection conn = new clsMyConnection(dvrSystem.UseWindowsAuth))
            {
                conn.ServerIP = dvrSystem.IPAddress;
                conn.UserName = dvrSystem.Username;
                conn.Password = dvrSystem.Password;
                using (SqlCommand cmd = conn.CreateSqlCommand())
                {
                       cmd.CommandType = CommandType.StoredProcedure;
                     cmd.CommandText = "sp_UpdateCameraPresets";
                    cmd.CommandTimeout = 10;
                     cmd.Parameters.Add("@CameraId", SqlDbType.Int).Value = camera.CameraID;
                     // With SELECTALL and no preset name, the procedure is asked for the camera's
                     // full preset list.
                     cmd.Parameters.Add("@Action", SqlDbType.NVarChar).Value = "SELECTALL";

                    System.Data.DataSet ds = conn.GetDataSet(cmd, true);
                    int i = 0;
                    // The field is reset before reading, so a camera with no rows leaves
                    // _presetNames null instead of the previous camera's names; for three rows the
                    // array gets three names in row order.
                    _presetNames = null;
                    // When the query gives no rows, null is returned.
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        _presetNames = new string[ds.Tables[0].Rows.Count];
                        foreach (System.Data.DataRow reader in ds.Tables[0].Rows)
                        {
                            _presetNames[i++] = Convert.ToString(reader["presetName"]);
                        }

                    }
                }
            }

            return _presetNames;
        }
    }
}
