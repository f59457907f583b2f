namespace ObraNia.Sources.Context.Properties
{
    [System.Diagnostics.DebuggerNonUserCodeAttribute(), System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObraNia.Sources.Context.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Analog_OutputName
        {
            get
            {
                return ResourceManager.GetString("Analog_OutputName", resourceCulture);
            }
        }

        internal static string AudioChannel_Detail_Number
        {
            get
            {
                return ResourceManager.GetString("AudioChannel_Detail_Number", resourceCulture);
            }
        }

        internal static string AudioChannel_Detail_Type
        {
            get
            {
                return ResourceManager.GetString("AudioChannel_Detail_Type", resourceCulture);
            }
        }

        internal static string AudioChannel_Group
        {
            get
            {
                return ResourceManager.GetString("AudioChannel_Group", resourceCulture);
            }
        }

        internal static string Camera_Detail_Number
        {
            get
            {
                return ResourceManager.GetString("Camera_Detail_Number", resourceCulture);
            }
        }

        internal static string Camera_Detail_Type
        {
            get
            {
                return ResourceManager.GetString("Camera_Detail_Type", resourceCulture);
            }
        }

        internal static string Camera_Group
        {
            get
            {
                return ResourceManager.GetString("Camera_Group", resourceCulture);
            }
        }

        internal static string DataChannel_Detail_Number
        {
            get
            {
                return ResourceManager.GetString("DataChannel_Detail_Number", resourceCulture);
            }
        }

        internal static string DataChannel_Detail_Type
        {
            get
            {
                return ResourceManager.GetString("DataChannel_Detail_Type", resourceCulture);
            }
        }

        internal static string DataChannel_Group
        {
            get
            {
                return ResourceManager.GetString("DataChannel_Group", resourceCulture);
            }
        }

        internal static string DataSystem_Group
        {
            get
            {
                return ResourceManager.GetString("DataSystem_Group", resourceCulture);
            }
        }

        internal static string DvrSystem_Group
        {
            get
            {
                return ResourceManager.GetString("DvrSystem_Group", resourceCulture);
            }
        }

        internal static string GroupCollection_Group
        {
            get
            {
                return ResourceManager.GetString("GroupCollection_Group", resourceCulture);
            }
        }

        internal static string NetworkEndpoint_Detail_IpAddress
        {
            get
            {
                return ResourceManager.GetString("NetworkEndpoint_Detail_IpAddress", resourceCulture);
            }
        }

        internal static string NetworkEndpoint_Detail_Port
        {
            get
            {
                return ResourceManager.GetString("NetworkEndpoint_Detail_Port", resourceCulture);
            }
        }

        internal static string Recorder_Detail_IpAddress
        {
            get
            {
                return ResourceManager.GetString("Recorder_Detail_IpAddress", resourceCulture);
            }
        }

        internal static string Recorder_Detail_Port
        {
            get
            {
                return ResourceManager.GetString("Recorder_Detail_Port", resourceCulture);
            }
        }

        internal static string Recorder_Group
        {
            get
            {
                return ResourceManager.GetString("Recorder_Group", resourceCulture);
            }
        }

        internal static string RenderGroupCollection_Name
        {
            get
            {
                return ResourceManager.GetString("RenderGroupCollection_Name", resourceCulture);
            }
        }

        internal static string RenderGroupItems_Group
        {
            get
            {
                return ResourceManager.GetString("RenderGroupItems_Group", resourceCulture);
            }
        }

        internal static string RenderGroupType_Local_Name
        {
            get
            {
                return ResourceManager.GetString("RenderGroupType_Local_Name", resourceCulture);
            }
        }

        internal static string RenderGroupType_System_Name
        {
            get
            {
                return ResourceManager.GetString("RenderGroupType_System_Name", resourceCulture);
            }
        }

        internal static string SearchCollection_Group
        {
            get
            {
                return ResourceManager.GetString("SearchCollection_Group", resourceCulture);
            }
        }

        internal static string SystemCollection_Group
        {
            get
            {
                return ResourceManager.GetString("SystemCollection_Group", resourceCulture);
            }
        }

        internal static string TourCollection_Name
        {
            get
            {
                return ResourceManager.GetString("TourCollection_Name", resourceCulture);
            }
        }
    }
}
