/*
 * Shows a modal window of read-only properties for one camera, taken from an ICameraDetails
 * object, and lets the user ask to open the device's web page. The details are stored at
 * construction but only read in the Load handler, which resets the title and value labels and then
 * fills them. Cameras that are not IP cameras get a reduced layout: the IP, motion, stream and
 * web-page parts are hidden and the height is fixed. The web-page button closes the window with OK
 * and sets GoToDeviceWebPage, which the caller reads after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObraNia.Sources;

namespace Syraro.Tasks
{
    public class CameraInfoDlg : Form
    {
        /// <summary>
        /// Read only in BindData, so the dialog shows what the object reports at load time, not at
        /// construction.
        /// </summary>
        private readonly ICameraDetails _cameraDetails;
        private GroupBox grpbxMotionConfig;
        private Label lblInCameraMotionValue;
        private Label lblInCameraMotion;
        private GroupBox grpbxVideoConfig;
        private Label lblQualityValue;
        private Label lblQuality;
        private Label lblFrameRateValue;
        private Label lblResolutionValue;
        private Label lblFrameRate;
        private Label lblResolution;
        private Label lblCompressionValue;
        private Label lblCompression;
        private Button btnGotoCameraWebPage;
        private Label lblCameraTypeValue;
        private Label lblManufacturerValue;
        private Label lblIPAddress;
        private Label lblCameraType;
        private Label lblManufacturer;
        private TableLayoutPanel tableMainInfo;
        private TableLayoutPanel tableMotionConfig;
        private TableLayoutPanel tableVideoConfig;
        public Label lblIPAddressValue;
        private TableLayoutPanel tableGotoButton;
        private Label lblStreamNumber;
        private Label lblStreamNumberValue;
        private IContainer components = null;

        public CameraInfoDlg(ICameraDetails pCameraDetails)
        {
            InitializeComponent();
            _cameraDetails = pCameraDetails;
        }

        /// <summary>
        /// Resets the title to its fixed prefix so that the += in BindData appends the camera name
        /// to that prefix rather than to the resource title.
        /// </summary>
        private void ClearUIFields()
        {
            Text = "Camera Properties - ";
            lblManufacturerValue.Text = string.Empty;
            lblCameraTypeValue.Text = string.Empty;
            lblIPAddressValue.Text = string.Empty;
            lblCompressionValue.Text = string.Empty;
            lblResolutionValue.Text = string.Empty;
            lblFrameRateValue.Text = string.Empty;
            lblStreamNumberValue.Text = string.Empty;
        }

        /// <summary>
        /// The button's DialogResult is OK, so this click also closes the dialog; the flag is what
        /// tells the caller to open the page.
        /// </summary>
        private void btnGotoCameraWebPage_Click(object sender, EventArgs e)
        {
            GoToDeviceWebPage = true;
        }

        private void CameraInfoDlg_Load(object sender, EventArgs e)
        {
            ClearUIFields();
            BindData();
        }
        private void BindData()
        {
            // IP cameras show every field, with quality and stream number as raw numbers.
            if (_cameraDetails.IsIpCamera)
            {
                Text += _cameraDetails.CameraName;
                lblManufacturerValue.Text = _cameraDetails.Manufacturer;
                lblCameraTypeValue.Text = _cameraDetails.CameraType;
                lblIPAddressValue.Text = _cameraDetails.IPAddress;
                lblCompressionValue.Text = _cameraDetails.Compression;
                lblResolutionValue.Text = string.Format("{0}x{1}", _cameraDetails.Width, _cameraDetails.Height);
                lblFrameRateValue.Text = _cameraDetails.FrameRate + " FPS";
                lblInCameraMotionValue.Text = (_cameraDetails.InCameraMotionEnabled) ? "ON" : "OFF";
                lblQualityValue.Text = _cameraDetails.Quality.ToString();
                lblStreamNumberValue.Text = _cameraDetails.StreamNumber.ToString();
            }
            else
            {
                Text += _cameraDetails.CameraName;
                // The first row is relabelled so it shows the description in place of the
                // manufacturer.
                lblManufacturer.Text = "Description:";
                lblManufacturerValue.Text = _cameraDetails.Description;
                lblCameraTypeValue.Text = _cameraDetails.CameraType;
                lblIPAddressValue.Visible = false;
                lblIPAddress.Visible = false;
                lblCompressionValue.Text = _cameraDetails.Compression;
                lblResolutionValue.Text = string.Format("{0}x{1}", _cameraDetails.Width, _cameraDetails.Height);
                lblFrameRateValue.Text = _cameraDetails.FrameRate + " FPS";
                btnGotoCameraWebPage.Visible = false;
                tableGotoButton.Visible = false;
                grpbxMotionConfig.Visible = false;
                lblStreamNumber.Visible = false;
                // Shrinks the window to fit the hidden parts; the value is absolute, not computed
                // from the remaining controls.
                Height = 280;
                // Quality is cast to the enum without a range check. A value such as 0 or 5
                // matches no case and shows "Unknown", while 3 shows "High".
                switch (NumToEnum<AnalogImageQuality>(_cameraDetails.Quality))
                {
                    case AnalogImageQuality.Low:
                    {
                            lblQualityValue.Text = AnalogImageQuality.Low.ToString();
                            break;
                    }
                    case AnalogImageQuality.Medium:
                    {
                            lblQualityValue.Text = AnalogImageQuality.Medium.ToString();
                            break;
                    }
                    case AnalogImageQuality.High:
                    {
                            lblQualityValue.Text = AnalogImageQuality.High.ToString();
                            break;
                    }
                    case AnalogImageQuality.ExtraHigh:
                    {
                            lblQualityValue.Text = AnalogImageQuality.ExtraHigh.ToString();
                            break;
                    }
                    default:
                    {
                            lblQualityValue.Text = "Unknown";
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Set only by the button's click handler, so it stays false if the dialog closes any other
        /// way.
        /// </summary>
        public bool GoToDeviceWebPage { get { return _goToDeviceWebPage; } protected set { _goToDeviceWebPage = value; } }
        private bool _goToDeviceWebPage;

        /// <summary>
        /// Enum.ToObject accepts any integer, including ones with no named member, so callers must
        /// handle undefined values.
        /// </summary>
        public T NumToEnum<T>(int number)
        {
            return (T)Enum.ToObject(typeof(T), number);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, positions and sizes come from the resource file through ApplyResources. Layout is
        /// suspended while controls are added, so the tables arrange once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CameraInfoDlg));
            grpbxMotionConfig = new GroupBox();
            tableMotionConfig = new TableLayoutPanel();
            lblInCameraMotion = new Label();
            lblInCameraMotionValue = new Label();
            grpbxVideoConfig = new GroupBox();
            tableVideoConfig = new TableLayoutPanel();
            lblStreamNumber = new Label();
            lblCompression = new Label();
            lblQualityValue = new Label();
            lblCompressionValue = new Label();
            lblQuality = new Label();
            lblResolution = new Label();
            lblFrameRateValue = new Label();
            lblFrameRate = new Label();
            lblResolutionValue = new Label();
            lblStreamNumberValue = new Label();
            btnGotoCameraWebPage = new Button();
            lblIPAddressValue = new Label();
            lblCameraTypeValue = new Label();
            lblManufacturerValue = new Label();
            lblIPAddress = new Label();
            lblCameraType = new Label();
            lblManufacturer = new Label();
            tableMainInfo = new TableLayoutPanel();
            tableGotoButton = new TableLayoutPanel();
            grpbxMotionConfig.SuspendLayout();
            tableMotionConfig.SuspendLayout();
            grpbxVideoConfig.SuspendLayout();
            tableVideoConfig.SuspendLayout();
            tableMainInfo.SuspendLayout();
            tableGotoButton.SuspendLayout();
            SuspendLayout();
            // 
            // grpbxMotionConfig
            // 
            resources.ApplyResources(grpbxMotionConfig, "grpbxMotionConfig");
            grpbxMotionConfig.Controls.Add(tableMotionConfig);
            grpbxMotionConfig.Name = "grpbxMotionConfig";
            grpbxMotionConfig.TabStop = false;
            // 
            // tableMotionConfig
            // 
            resources.ApplyResources(tableMotionConfig, "tableMotionConfig");
            tableMotionConfig.Controls.Add(lblInCameraMotion, 0, 0);
            tableMotionConfig.Controls.Add(lblInCameraMotionValue, 1, 0);
            tableMotionConfig.Name = "tableMotionConfig";
            // 
            // lblInCameraMotion
            // 
            resources.ApplyResources(lblInCameraMotion, "lblInCameraMotion");
            lblInCameraMotion.MinimumSize = new Size(20, 14);
            lblInCameraMotion.Name = "lblInCameraMotion";
            // 
            // lblInCameraMotionValue
            // 
            resources.ApplyResources(lblInCameraMotionValue, "lblInCameraMotionValue");
            lblInCameraMotionValue.MinimumSize = new Size(20, 14);
            lblInCameraMotionValue.Name = "lblInCameraMotionValue";
            // 
            // grpbxVideoConfig
            // 
            resources.ApplyResources(grpbxVideoConfig, "grpbxVideoConfig");
            grpbxVideoConfig.Controls.Add(tableVideoConfig);
            grpbxVideoConfig.Name = "grpbxVideoConfig";
            grpbxVideoConfig.TabStop = false;
            // 
            // tableVideoConfig
            // 
            resources.ApplyResources(tableVideoConfig, "tableVideoConfig");
            tableVideoConfig.Controls.Add(lblStreamNumber, 0, 4);
            tableVideoConfig.Controls.Add(lblCompression, 0, 0);
            tableVideoConfig.Controls.Add(lblQualityValue, 1, 3);
            tableVideoConfig.Controls.Add(lblCompressionValue, 1, 0);
            tableVideoConfig.Controls.Add(lblQuality, 0, 3);
            tableVideoConfig.Controls.Add(lblResolution, 0, 1);
            tableVideoConfig.Controls.Add(lblFrameRateValue, 1, 2);
            tableVideoConfig.Controls.Add(lblFrameRate, 0, 2);
            tableVideoConfig.Controls.Add(lblResolutionValue, 1, 1);
            tableVideoConfig.Controls.Add(lblStreamNumberValue, 1, 4);
            tableVideoConfig.Name = "tableVideoConfig";
            // 
            // lblStreamNumber
            // 
            resources.ApplyResources(lblStreamNumber, "lblStreamNumber");
            lblStreamNumber.MinimumSize = new Size(20, 14);
            lblStreamNumber.Name = "lblStreamNumber";
            // 
            // lblCompression
            // 
            resources.ApplyResources(lblCompression, "lblCompression");
            lblCompression.MinimumSize = new Size(20, 14);
            lblCompression.Name = "lblCompression";
            // 
            // lblQualityValue
            // 
            resources.ApplyResources(lblQualityValue, "lblQualityValue");
            lblQualityValue.MinimumSize = new Size(20, 14);
            lblQualityValue.Name = "lblQualityValue";
            // 
            // lblCompressionValue
            // 
            resources.ApplyResources(lblCompressionValue, "lblCompressionValue");
            lblCompressionValue.MinimumSize = new Size(20, 14);
            lblCompressionValue.Name = "lblCompressionValue";
            // 
            // lblQuality
            // 
            resources.ApplyResources(lblQuality, "lblQuality");
            lblQuality.MinimumSize = new Size(20, 14);
            lblQuality.Name = "lblQuality";
            // 
            // lblResolution
            // 
            resources.ApplyResources(lblResolution, "lblResolution");
            lblResolution.MinimumSize = new Size(20, 14);
            lblResolution.Name = "lblResolution";
            // 
            // lblFrameRateValue
            // 
            resources.ApplyResources(lblFrameRateValue, "lblFrameRateValue");
            lblFrameRateValue.MinimumSize = new Size(20, 14);
            lblFrameRateValue.Name = "lblFrameRateValue";
            // 
            // lblFrameRate
            // 
            resources.ApplyResources(lblFrameRate, "lblFrameRate");
            lblFrameRate.MinimumSize = new Size(20, 14);
            lblFrameRate.Name = "lblFrameRate";
            // 
            // lblResolutionValue
            // 
            resources.ApplyResources(lblResolutionValue, "lblResolutionValue");
            lblResolutionValue.MinimumSize = new Size(20, 14);
            lblResolutionValue.Name = "lblResolutionValue";
            // 
            // lblStreamNumberValue
            // 
            resources.ApplyResources(lblStreamNumberValue, "lblStreamNumberValue");
            lblStreamNumberValue.MinimumSize = new Size(20, 14);
            lblStreamNumberValue.Name = "lblStreamNumberValue";
            // 
            // btnGotoCameraWebPage
            // 
            resources.ApplyResources(btnGotoCameraWebPage, "btnGotoCameraWebPage");
            btnGotoCameraWebPage.DialogResult = DialogResult.OK;
            btnGotoCameraWebPage.MinimumSize = new Size(137, 23);
            btnGotoCameraWebPage.Name = "btnGotoCameraWebPage";
            btnGotoCameraWebPage.UseVisualStyleBackColor = true;
            btnGotoCameraWebPage.Click += new EventHandler(btnGotoCameraWebPage_Click);
            // 
            // lblIPAddressValue
            // 
            resources.ApplyResources(lblIPAddressValue, "lblIPAddressValue");
            lblIPAddressValue.MinimumSize = new Size(20, 13);
            lblIPAddressValue.Name = "lblIPAddressValue";
            // 
            // lblCameraTypeValue
            // 
            resources.ApplyResources(lblCameraTypeValue, "lblCameraTypeValue");
            lblCameraTypeValue.MinimumSize = new Size(20, 13);
            lblCameraTypeValue.Name = "lblCameraTypeValue";
            // 
            // lblManufacturerValue
            // 
            resources.ApplyResources(lblManufacturerValue, "lblManufacturerValue");
            lblManufacturerValue.MinimumSize = new Size(20, 13);
            lblManufacturerValue.Name = "lblManufacturerValue";
            // 
            // lblIPAddress
            // 
            resources.ApplyResources(lblIPAddress, "lblIPAddress");
            lblIPAddress.MinimumSize = new Size(20, 13);
            lblIPAddress.Name = "lblIPAddress";
            // 
            // lblCameraType
            // 
            resources.ApplyResources(lblCameraType, "lblCameraType");
            lblCameraType.MinimumSize = new Size(20, 13);
            lblCameraType.Name = "lblCameraType";
            // 
            // lblManufacturer
            // 
            resources.ApplyResources(lblManufacturer, "lblManufacturer");
            lblManufacturer.MinimumSize = new Size(20, 13);
            lblManufacturer.Name = "lblManufacturer";
            // 
            // tableMainInfo
            // 
            resources.ApplyResources(tableMainInfo, "tableMainInfo");
            tableMainInfo.Controls.Add(lblManufacturer, 0, 0);
            tableMainInfo.Controls.Add(lblManufacturerValue, 1, 0);
            tableMainInfo.Controls.Add(lblCameraType, 0, 1);
            tableMainInfo.Controls.Add(lblCameraTypeValue, 1, 1);
            tableMainInfo.Controls.Add(lblIPAddressValue, 1, 2);
            tableMainInfo.Controls.Add(lblIPAddress, 0, 2);
            tableMainInfo.MinimumSize = new Size(200, 0);
            tableMainInfo.Name = "tableMainInfo";
            // 
            // tableGotoButton
            // 
            resources.ApplyResources(tableGotoButton, "tableGotoButton");
            tableGotoButton.Controls.Add(btnGotoCameraWebPage, 0, 0);
            tableGotoButton.Name = "tableGotoButton";
            // 
            // CameraInfoDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableGotoButton);
            Controls.Add(tableMainInfo);
            Controls.Add(grpbxMotionConfig);
            Controls.Add(grpbxVideoConfig);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            Name = "CameraInfoDlg";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            Load += new EventHandler(CameraInfoDlg_Load);
            grpbxMotionConfig.ResumeLayout(false);
            grpbxMotionConfig.PerformLayout();
            tableMotionConfig.ResumeLayout(false);
            tableMotionConfig.PerformLayout();
            grpbxVideoConfig.ResumeLayout(false);
            grpbxVideoConfig.PerformLayout();
            tableVideoConfig.ResumeLayout(false);
            tableVideoConfig.PerformLayout();
            tableMainInfo.ResumeLayout(false);
            tableMainInfo.PerformLayout();
            tableGotoButton.ResumeLayout(false);
            tableGotoButton.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Numbering starts at 1, so a quality of 0 has no name.
        /// </summary>
        public enum AnalogImageQuality
        {
            Low = 1,
            Medium = 2,
            High = 3,
            ExtraHigh = 4
        }
    }
}
