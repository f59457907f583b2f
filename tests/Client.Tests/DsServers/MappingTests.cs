using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using dsServers;
using Xunit;

namespace Client.Tests.DsServers
{
    /// <summary>
    /// dsServers: rows as the recorder database returns them, made here, mapped into the objects
    /// 018's DSSystem reads.
    /// </summary>
    public class MappingTests
    {
        /// <summary>
        /// Every column is typed object, so a row can carry ints, strings, bools or DBNull as the
        /// database returns them, with no conversion by the table.
        /// </summary>
        static DataTable Table(params string[] columns)
        {
            var table = new DataTable();
            foreach (string column in columns)
                table.Columns.Add(column, typeof(object));
            return table;
        }

        /// <summary>
        /// Inputs count 32 per device from 1. Row (2, 5) gives (2 - 1) * 32 + 5 - 1 = 36. A null
        /// device number counts as device 1, so (null, 3) gives 2.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 0)]
        [InlineData(2, 5, 36)]
        [InlineData(null, 3, 2)]
        public void ActiveCamera_InputCountsThirtyTwoPerDevice(object deviceNumber, int inputNumber, int zeroBased)
        {
            var table = Table("CameraId", "CameraName", "VideoInputNumber", "VideoInputDeviceNumber", "PTZCamera",
                              "DeviceName", "CompressionTypeId", "CompressionTypeDescription", "FastStorageRate", "TCPIPAddress");
            // The camera name's trailing spaces are trimmed by the mapping, both on the camera and
            // in its Details.
            table.Rows.Add(7, "Lobby      ", inputNumber, deviceNumber ?? DBNull.Value, true, "XPressTX", 3, "iVEX", 900, "10.0.0.9");

            dsActiveCamera camera = dsActiveCamera.FromDataRow(table.Rows[0]);

            Assert.Equal(zeroBased, camera.InputNumOnVAU_ZeroBased);
            Assert.Equal("Lobby", camera.CameraName);
            Assert.True(camera.PTZCamera);
            Assert.Equal("10.0.0.9", camera.TCPIPAddress);
            Assert.Equal("Lobby", camera.Details.CameraName);
            Assert.Equal("XPressTX", camera.Details.VideoInputDeviceName);
            Assert.Equal((int)dsCompressionTypeEnum.DS_COMPTYPE_IVEX, camera.Details.CompressionTypeID);
            Assert.Equal("iVEX", camera.Details.CompressionTypeDescription);
            Assert.Equal(900, camera.Details.FastStorageRate);
        }

        [Fact]
        public void Computers_TakeTheirDevicesAndCamerasById()
        {
            var computers = Table("ComputerId", "ComputerName", "Location", "IPAddress", "VideoServerPort");
            computers.Rows.Add(1, "VAU1   ", "Hall", "10.0.0.1", 18772);
            // A DBNull VideoServerPort maps to port 0.
            computers.Rows.Add(2, "VAU2", "Yard", "10.0.0.2", DBNull.Value);
            var devices = Table("ComputerId", "VideoInputDeviceId", "MaxVideoInputs", "UsedForCapture");
            devices.Rows.Add(1, 11, 16, true);
            devices.Rows.Add(2, 21, 8, false);
            // ComputerId 9 has no computer row, so this device is dropped. Each computer takes
            // only the devices and cameras carrying its own id.
            devices.Rows.Add(9, 91, 4, true);
            var cameraRows = Table("CameraId", "CameraName", "ComputerId");
            cameraRows.Rows.Add(5, "Gate", 2);
            var cameras = new[] { dsActiveCamera.FromDataRow(cameraRows.Rows[0]) };

            dsComputers result = dsComputers.FromDataTables(computers, devices, cameras);

            Assert.Equal(2, result.Count);
            // The name lookup ignores case and the stored name's trailing spaces. An unknown name
            // gives null.
            dsComputer first = result.GetComputerByName("vau1");
            Assert.Equal("10.0.0.1", first.TCPIPAddress);
            Assert.Equal(18772, first.PortNumber);
            Assert.Equal("Hall", first.Location);
            Assert.Single(first.VideoInputDevices);
            Assert.Equal(16, first.VideoInputDevices[0].MaxVideoInputs);
            Assert.Empty(first.ActiveCameras);
            dsComputer second = result.GetComputerByName("VAU2");
            Assert.Equal(0, second.PortNumber);
            Assert.False(second.VideoInputDevices[0].UsedForCapture);
            Assert.Equal("Gate", second.ActiveCameras.Single().CameraName);
            Assert.Null(result.GetComputerByName("VAU9"));
        }

        [Theory]
        [InlineData(1, 4, true)]
        [InlineData(0, null, false)]
        [InlineData(null, 2, false)]
        public void IPCamera_ReadsTheSecondInputNumberAndIntFlags(object active, object ptzTypeId, bool expectActive)
        {
            // sp_GetIPCameras returns InputNumber twice; the DataTable names the second InputNumber1.
            var table = Table("CameraID", "InputNumber", "CameraName", "InputNumber1", "BoardNumber", "Active",
                              "PTZTypeId", "MotionDetectionDoneInCamera", "FrameRate", "StreamNumber", "CompressionTypeId");
            // Active and PTZTypeId are int columns. Active is true only for 1, with 0 and null
            // both false, and any non-null PTZTypeId makes a PTZ camera.
            table.Rows.Add(40, 2, "Dock", 3, 2, active ?? DBNull.Value, ptzTypeId ?? DBNull.Value, true, 1800, 2, 5);

            dsIPCamera camera = dsIPCamera.FromDataRow(table.Rows[0]);

            // The input comes from InputNumber1 on board 2: (2 - 1) * 32 + 3 = 35 one-based, 34
            // zero-based. The first InputNumber (2) would give 34, so it is not the one read.
            Assert.Equal(35, camera.InputNumOnVAU_OneBased);
            Assert.Equal(34, camera.InputNumOnVAU_ZeroBased);
            Assert.Equal(expectActive, camera.Active);
            Assert.Equal(ptzTypeId != null, camera.PTZCamera);
            Assert.True(camera.MotionDetectionDoneByIPCamera);
            Assert.Equal(1800, camera.FrameRate);
            Assert.Equal(2, camera.StreamNumber);
            Assert.Equal((int)dsCompressionTypeEnum.DS_COMPTYPE_MPEG4, camera.CompressionTypeId);
        }

        [Fact]
        public void VideoArchive_ReadsBothProcedureShapes()
        {
            // The older procedure shape carries NumberFileImages and FileSize directly and has no
            // RecordInfo, which then reads 0.
            var old = Table("StartTime", "EndTime", "NumberFileImages", "NumberAlarmImages", "NumberMotionImages", "FileStatus", "MediaLabels", "FileSize");
            old.Rows.Add("2024-03-05 10:00:00", "2024-03-05 10:15:00", 900, 10, 20, 1, "", 12);
            var current = Table("StartTime", "EndTime", "ImageCount", "AlarmCount", "MotionCount", "VideoSize", "FileStatus", "RecordInfo", "EventCount");
            // The newer shape gives VideoSize in bytes, and FileSize holds it in MB, so 3 * 1024 *
            // 1024 reads as 3. EventCount fills NumberEventImages.
            current.Rows.Add("2024-03-05 10:15:00", "2024-03-05 10:30:00", 800, 1, 2, 3 * 1024 * 1024, 1, 12, 4);

            dsVideoArchive before2 = dsVideoArchives.FromDataTable(old).Single();
            dsVideoArchive from2 = dsVideoArchives.FromDataTable(current).Single();

            Assert.Equal("2024-03-05 10:00:00", before2.StartTime);
            Assert.Equal(900, before2.NumberFileImages);
            Assert.Equal(12, before2.FileSize);
            Assert.Equal(0, before2.RecordInfo);
            Assert.Equal(800, from2.NumberFileImages);
            Assert.Equal(1, from2.NumberAlarmImages);
            Assert.Equal(2, from2.NumberMotionImages);
            Assert.Equal(4, from2.NumberEventImages);
            Assert.Equal(3, from2.FileSize);
            Assert.Equal(12, from2.RecordInfo);
        }

        [Fact]
        public void OSDSettings_ListFromProcedure_PositionsFromCameraAssignment()
        {
            var list = Table("CameraId", "OverlayItem", "X", "Y", "PositionFormat", "ColorText", "ColorBackground",
                             "ColorShadow", "FontName", "FontHeight", "VisibleText", "VisibleBackground", "VisibleShadow", "Enabled");
            // The list procedure's Visible and Enabled flags arrive as ints 1 and 0 and map to
            // bools.
            list.Rows.Add(3, 6, 10, 90, 1, -1, -16777216, -8355712, "Arial", 12, 1, 0, 1, 0);
            var legacy = Table("TimeDisplayX", "TimeDisplayY", "TimeDisplayOn", "DateDisplayX", "DateDisplayY", "DateDisplayOn",
                               "TextDisplayX", "TextDisplayY", "TextDisplayOn");
            // A DBNull position reads as 0, and a DBNull On flag reads as false.
            legacy.Rows.Add(27, 5, true, 10, DBNull.Value, false, 0, 0, DBNull.Value);

            dsCameraOSDSettings fromList = dsCameraOSDSettings.FromDataTable(list);
            dsCameraOSDSettings fromCamera = dsCameraOSDSettings.FromCameraAssignmentRow(legacy.Rows[0]);

            // Both builders mark the settings as read from the database. Only the list form sets
            // sp_GetCameraOSDSettingsExists, and the camera-row form holds no overlay items.
            Assert.True(fromList.DataSetFromDatabase);
            Assert.True(fromList.sp_GetCameraOSDSettingsExists);
            dsCameraOSDSettingsNew overlay = fromList.Single();
            Assert.Equal(6, overlay.VideoOverlayItem);
            Assert.Equal(10, overlay.PositionX);
            Assert.Equal(90, overlay.PositionY);
            Assert.Equal(-16777216, overlay.ColorBackground);
            Assert.Equal("Arial", overlay.FontName);
            Assert.True(overlay.VisibleText);
            Assert.False(overlay.VisibleBackground);
            Assert.True(overlay.VisibleShadow);
            Assert.False(overlay.Enabled);

            Assert.True(fromCamera.DataSetFromDatabase);
            Assert.False(fromCamera.sp_GetCameraOSDSettingsExists);
            Assert.Empty(fromCamera);
            Assert.Equal(27, fromCamera.TimeDisplayX);
            Assert.True(fromCamera.TimeDisplayOn);
            Assert.Equal(0, fromCamera.DateDisplayY);
            Assert.False(fromCamera.TextDisplayOn);
        }

        [Fact]
        public void CameraGroups_OrderCamerasAndLeaveOutUnknownOnes()
        {
            var groups = Table("CameraGroupId", "CameraGroupName", "CameraId", "CameraOrder");
            // Rows arrive out of order, and cameras are sorted by CameraOrder. Camera 99 is
            // missing from the dictionary, so it is left out even though its order is lowest.
            groups.Rows.Add(1, "Entrances", 12, 2);
            groups.Rows.Add(1, "Entrances", 11, 1);
            groups.Rows.Add(1, "Entrances", 99, 0);
            groups.Rows.Add(2, "Yard", 13, 1);
            // Audio channels attach by CameraGroupId. Group 1 has none, so its list is empty.
            var audio = Table("CameraGroupId", "TCPIPAddress", "ChannelNumber");
            audio.Rows.Add(2, "10.0.0.2", 3);
            audio.Rows.Add(2, "10.0.0.2", 3);
            var cameras = new Dictionary<int, dsZoneCameraData>
            {
                { 11, new dsZoneCameraData("VAU1", 0) },
                { 12, new dsZoneCameraData("VAU1", 1) },
                { 13, new dsZoneCameraData("VAU2", 4) },
            };

            List<dsCameraGroup> result = dsCameraGroup.FromDataTables(groups, audio, cameras);

            Assert.Equal(new[] { "Entrances", "Yard" }, result.Select(g => g.GroupName));
            Assert.Equal(new[] { 0, 1 }, result[0].MyCamerasWithIP().Select(c => c.InputNumberZeroBased));
            Assert.Empty(result[0].AudioChannels());
            Assert.Equal("VAU2", result[1].MyCamerasWithIP().Single().ComputerName);
            // The same server and channel twice: equal, so DSSystem's Contains keeps one.
            List<dsAudioChannelInGroup> channels = result[1].AudioChannels();
            Assert.Equal(2, channels.Count);
            Assert.Equal(channels[0], channels[1]);
            Assert.Equal("10.0.0.2", channels[0].AudioServerIP);
            Assert.Equal(3, channels[0].ChannelNumber);
        }

        [Fact]
        public void UserRights_ComeFromTheRolesOfTheUserOnly()
        {
            var table = Table("DbRole", "MemberName");
            // Member names match without regard to case, so both operator rows count. Their roles
            // are joined with ';' in row order.
            table.Rows.Add("Configuration Manager", "DOMAIN\\Operator");
            table.Rows.Add("Live Video", "domain\\operator");
            table.Rows.Add("User Administrator", "admin");
            var roles = table.Rows.Cast<DataRow>().Select(dsUserRightDBRole.FromDataRow);

            string roleString = dsSystem.RoleString(roles, "Domain\\Operator");
            var rights = new dalteVia.dsUserRight { RoleString = roleString };

            Assert.Equal("Configuration Manager;Live Video", roleString);
            Assert.True(rights.ConfigManager);
            Assert.True(rights.LiveVideo);
            Assert.False(rights.UserAdmin);
        }
    }
}
