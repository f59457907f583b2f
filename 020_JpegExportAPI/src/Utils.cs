using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Data.SqlClient;
using JpegExportAPI.Tcp;
using System.Text;

namespace JpegExportAPI
{
    /// <summary>
    /// This API will allow the DigitalSENTRY client to make calls to the server to export images from live and playback video.
    /// This was put into place to help with customers that need to send pictures of what happened with an alarm to some external source
    /// The DigitalSENTRY must be running for these calls to work.  They are all made via a socket that the server listens to
    /// </summary>
    public static class Utils
    {
        #region Constants

        public const string EVENT_LOG_NAME = "Jpeg Export Service";

        #endregion

        #region Enumerations

        /// <summary>
        /// The different log types that are supported.  Trying to keep this as simple as possible
        /// </summary>
        public enum LogType
        {
            UNABLE_COMMUNICATE_WITH_SERVICE = 0,

            TEXT_MESSAGE_FROM_SERVER,

            TEXT_MESSAGE_FROM_CLIENT,

            REAL_ALARM_FROM_SERVER,

            REAL_ALARM_FROM_CLIENT,

            FALSE_ALARM_FROM_SERVER,

            FALSE_ALARM_FROM_CLIENT,

            STOP_ALARM_FROM_SERVER,

            STOP_ALARM_FROM_CLIENT,

            TEST_FROM_SERVER,

            TEST_FROM_CLIENT,
        }

        #endregion

        #region Public Static Variables

        public static readonly string[] JPEG_TCP_PARAMS_DELIMIT = new string[] { "~#~" };
        public static readonly int JPEG_SOCKET = 31337;

        #endregion

        #region Private Static Variables

        private static object _verifyLock = new object();
        private static object _saveLock = new object();
        /// <summary>
        /// Encrypt and Decrypt share this salt. Changing it makes every string encrypted before the
        /// change undecryptable.
        /// </summary>
        private static readonly byte[] SALT = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d };
        /// <summary>
        /// This is appended directly to the host, so it carries its own leading backslash.
        /// </summary>
        private const string INSTANCE = @"\DS_MSSQLSERVER";

        #endregion

        /// <summary>
        /// Limits the types that can be created when reading extraction info, and the alarm ids it carries, from the TCP interface
        /// </summary>
        private sealed class ExtractionInfoBinder : SerializationBinder
        {
            /// <summary>
            /// BinaryFormatter calls this for every type named in the stream, and throwing aborts
            /// the whole read. Only types that pass IsAllowedType are ever returned.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The false argument makes an unresolvable name come back as null instead of
                // throwing, so it ends in the same SerializationException below.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowedType(type))
                {
                    throw new SerializationException("Type not permitted in extraction info: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type and generics by every type argument,
            /// recursively. For example, List&lt;string&gt;[] is checked as List&lt;string&gt; and
            /// then as string.
            /// </summary>
            private static bool IsAllowedType(Type type)
            {
                if (type.IsArray)
                    return IsAllowedType(type.GetElementType());
                // Anything from the assembly that holds ExtractionInfo is allowed, whatever its
                // members are.
                if (type.Assembly == typeof(ExtractionInfo).Assembly)
                    return true;
                if (type.IsGenericType)
                {
                    // Nullable<T> skips the namespace check. Other generics must be
                    // System.Collections.Generic types from the same assembly as List<>, so a
                    // same-named type from another assembly is refused.
                    bool isNullable = type.GetGenericTypeDefinition() == typeof(Nullable<>);
                    if (!isNullable && (type.Namespace != "System.Collections.Generic" || type.Assembly != typeof(List<>).Assembly))
                        return false;
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowedType(arg))
                            return false;
                    }
                    return true;
                }
                // These are the only leaf types accepted; everything else, object included, is
                // rejected.
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)
                    || type == typeof(TimeSpan) || type == typeof(decimal) || type == typeof(Guid);
            }
        }

        #region Methods

        /// <summary>
        /// Internal method that will verify that the bitmap that was captured is the correct size.
        /// In my testing it was always the correct size, but this is added just in case.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        internal static Bitmap VerifyBitmapSize(Bitmap image, int width, int height)
        {
            // Make sure that only one thread can access this method at one time
            lock (_verifyLock)
            {
                // Ownership: when the size differs, the caller's bitmap is disposed and a new one
                // is returned. Callers must keep only the returned object. When the size matches,
                // the same instance comes back.
                Bitmap ret = null;

                // Set up the return object

                // Make sure that the height and width are specified correctly

                if ((image.Width != width) || (image.Height != height))
                {
                    // The image is stretched to fill the target, so a 640x480 capture asked for at
                    // 320x320 loses its aspect ratio.
                    ret = new Bitmap(width, height);

                    using (Graphics gfx = Graphics.FromImage(ret))
                    {
                        // Draw the specified visual element into the System.Drawing.Image
                        // 
                        // This is to make the bitmap the size that the user chose.  Can happen sometimes.
                        gfx.DrawImage(image, 0, 0, width, height);
                    }

                    // Dispose of the old resources
                    image.Dispose();
                }
                else
                {
                    // Size is all good as it is

                    ret = image;
                }


                // This returns the bitmap object with the size of the height and width passed
                return ret;
            }
        }

        /// <summary>
        /// Obviously this is a Save method for Jpeg images.  At the current moment that is the only support that we have
        /// as a default format
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="imgFormat"></param>
        /// <param name="image"></param>
        /// <param name="quality"></param>
        internal static void SaveJpeg(string filename, ImageFormat imgFormat, Bitmap image, int quality)
        {
            // All saves share one lock, so concurrent exports write one file at a time. The codec
            // follows imgFormat despite the method name, and GetEncoderInfo gives null when no
            // encoder matches.
            lock (_saveLock)
            {
                // Gets the codec for the previously specified image format
                // <PARAM name="imgFormat">
                // PNG, GIF, BMP = lossless 
                // JPEG = compressed
                // </PARAM>
                ImageCodecInfo codec = GetEncoderInfo(imgFormat);

                // The ENCODER to use
                System.Drawing.Imaging.Encoder enc = System.Drawing.Imaging.Encoder.Quality;

                // Defines the 'PARAMS' class to use when saving the image
                // <PARAM name="enc">
                // Defines the quality of the image
                // 0 = highest comrpession rate, lowest quality
                // 100 = lowest compression rate, highest quality
                // </PARAM>
                EncoderParameters encParams = new EncoderParameters();
                // The cast selects the long constructor, which is the one the Quality encoder
                // takes. Values run from 0 to 100.
                EncoderParameter encQuality = new EncoderParameter(enc, (long)quality);
                // A parameterless EncoderParameters has exactly one slot, so Param[0] is the only
                // entry.
                encParams.Param[0] = encQuality;

                // Saves the image
                image.Save(filename, codec, encParams);
            }
        }


        /// <summary>
        /// Internal method to grab the encoding information for the JPEG
        /// </summary>
        /// <param name="imgFormat"></param>
        /// <returns></returns>
        internal static ImageCodecInfo GetEncoderInfo(ImageFormat imgFormat)
        {
            // The return object
            ImageCodecInfo ret = null;

            // Retrieve the specified image codec type
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            // The first encoder whose FormatID equals the format's Guid wins. If none matches, the
            // method returns null.
            foreach (ImageCodecInfo ici in codecs)
            {
                if (ici.FormatID == imgFormat.Guid)
                {
                    ret = ici;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Internal method to serialize the extraction info so I can send it via the TCP interface
        /// </summary>
        /// <param name="tcpExInfo"></param>
        /// <returns></returns>
        internal static string SerializeExtractionInfo(ExtractionInfo tcpExInfo)
        {
            string ret = string.Empty;

            // Serialize
            MemoryStream ms = new MemoryStream();
            // DeserializeExtractionInfo reads this payload back through ExtractionInfoBinder.
            // Every type reachable from ExtractionInfo must pass IsAllowedType, or the receiving
            // side throws.
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(ms, tcpExInfo);

            // Convert to base64 string
            ms.Position = 0;
            // This relies on Position having been reset to 0 above. Serialize leaves the position
            // at the end, so without the reset ReadBytes would return nothing.
            BinaryReader br = new BinaryReader(ms);
            int len = (int)(br.BaseStream.Length);
            byte[] bytes = br.ReadBytes(len);

            ret = Convert.ToBase64String(bytes);

            // Housekeeping
            br.Close();
            ms.Close();

            return ret;
        }

        /// <summary>
        /// This method is made to create the initial text message to pop up to the user.  Since we are going
        /// to send out highly formatted messages across tcp, the user by default would get some extremely 
        /// technical looking messages.
        /// </summary>
        /// <param name="initAlmInfo"></param>
        /// <returns></returns>
        public static string CreateInitialTextMessage(InitialAlarmInfo initAlmInfo)
        {
            // Any AlarmType other than Valid is reported as "False".
            bool isReal = (initAlmInfo.AlarmType == InitialAlarmInfo.AlmType.Valid);
            string ret = string.Empty;

            ret = "Alarm Type: " + (isReal ? "Real" : "False") + " Alarm";
            ret += "\r\n\r\n";

            ret += "Alarm Message:";
            ret += "\r\n";
            ret += initAlmInfo.AlarmMessage;
            ret += "\r\n\r\n";

            ret += "Alarm Site: " + initAlmInfo.AlarmSite;
            ret += "\r\n";
            // The day/month/year pattern with a 12-hour clock is formatted with the current
            // culture, so the date separator and the AM/PM text can vary by machine.
            ret += "Alarm Date: " + string.Format("{0:dd/MM/yyyy hh:mm:ss tt}", initAlmInfo.AlarmDate);
            ret += "\r\n";
            ret += "Confirm Date: " + string.Format("{0:dd/MM/yyyy hh:mm:ss tt}", initAlmInfo.ConfirmDate);
            ret += "\r\n\r\n";

            ret += "User: " + initAlmInfo.User;
            ret += "\r\n\r\n";

            ret += "Comments:";
            ret += "\r\n";
            ret += initAlmInfo.Comments;

            return ret;
        }
        
        /// <summary>
        /// Encrypts the string based, this should encrypt it to the same value everytime due to the salt
        /// </summary>
        /// <param name="clearText"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static string Encrypt(string clearText, string password)
        {
            // Null or empty input is returned unchanged; Decrypt has the matching check, so both
            // values round-trip.
            if (String.IsNullOrEmpty(clearText))
                return clearText;

            // Decrypt must use Encoding.Unicode as well, or the round trip produces different
            // text.
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, SALT);
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            // The key and IV are taken from one derived sequence in this order, 32 bytes then the
            // next 16. Decrypt must request them identically. With the same password and salt, the
            // same clear text always yields the same cipher text.
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearBytes, 0, clearBytes.Length);
            // Closing the CryptoStream writes the final padded block, so ms must only be read
            // after this.
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        ///  This is the opposite of the Encrypt method.  It will decrypt based on the same salt value.
        ///  Which will force the unencrypted string to be the same every time.
        /// </summary>
        /// <param name="clearText"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static string Decrypt(string cipherText, string password)
        {
            if (String.IsNullOrEmpty(cipherText))
                return cipherText;

            // Input that is not valid base64 throws a FormatException here.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, SALT);
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherBytes, 0, cipherBytes.Length);
            // Padding is checked when the stream is closed, so a wrong password or altered cipher
            // text typically surfaces here as a CryptographicException.
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return Encoding.Unicode.GetString(decryptedData);
        }

        public static Dictionary<string, List<string>> DeserializeAlarmIds(string alarmConfig)
        {
            Dictionary<string, List<string>> ret = null;

            // Only the exact empty string yields null. Any other input that is not a valid payload
            // throws from FromBase64String or Deserialize.
            if (alarmConfig != string.Empty)
            {
                ret = new Dictionary<string, List<string>>();

                // Convert a base64 string into an array of bytes
                byte[] bytes = Convert.FromBase64String(alarmConfig);
                // Deserialize the memory stream
                MemoryStream ms = new MemoryStream(bytes);
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new ExtractionInfoBinder();
                ms.Position = 0;

                // The binder rejects disallowed types during reading. A payload of some other
                // allowed type gets through and then fails at this cast.
                ret = (Dictionary<string, List<string>>)formatter.Deserialize(ms);

                // Housekeeping
                ms.Close();
            }

            return ret;
        }

        public static string SerializeAlarmIds(Dictionary<string, List<string>> alarmIdConfig)
        {
            string ret = string.Empty;

            // Serialize
            MemoryStream ms = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(ms, alarmIdConfig);

            // Convert to base64 string
            ms.Position = 0;
            BinaryReader br = new BinaryReader(ms);
            int len = (int)(br.BaseStream.Length);
            byte[] bytes = br.ReadBytes(len);
            
            ret = Convert.ToBase64String(bytes);

            // Housekeeping
            br.Close();
            ms.Close();

            return ret;
        }

        /// <summary>
        /// Unlike DeserializeAlarmIds, this has no empty-string check.
        /// </summary>
        public static ExtractionInfo DeserializeExtractionInfo(string tcpExInfoStr)
        {
            ExtractionInfo ret = null;

            // Convert a base64 string into an array of bytes
            byte[] bytes = Convert.FromBase64String(tcpExInfoStr);
            // Deserialize the memory stream
            MemoryStream ms = new MemoryStream(bytes);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new ExtractionInfoBinder();
            ms.Position = 0;

            ret = (ExtractionInfo)formatter.Deserialize(ms);

            // Housekeeping
            ms.Close();

            return ret;
        }

        /// <summary>
        /// Returns the first address DNS gives, which may be IPv4 or IPv6 depending on resolver
        /// order. Any failure, including an empty result, yields an empty string rather than an
        /// exception.
        /// </summary>
        public static string MakeSureIsIp(string hostnameIp)
        {
            string ret = string.Empty;

            try
            {
                // Use the dns to grab the ipaddress
                ret = Dns.GetHostAddresses(hostnameIp)[0].ToString();
            }
            catch (Exception)
            {
                // There's nothing to do about it...
            }

            return ret;
        }

        /// <summary>
        /// Returns one camera number per row as a string. It throws only after both the named
        /// instance and the bare host have failed.
        /// </summary>
        public static List<string> GetAssociatedCamerasForTriggerAlarm(string username, string password, string ip, int digitalInputNum)
        {
            List<string> ret = null;

            // The return object
            ret = new List<string>();
            // This method was write to map a digital input to the cameras used.
            // This is standard query that will grab all the associated cameras from the server.
            string cmdTxt = "select VideoInputNumber, VideoInputDeviceNumber InputOnVau from DigitalSentry..CameraAssignment, DigitalSentry..VideoInputDevice where CameraId in (select CameraId from DigitalSentry..ZoneCameraAssignment where ZoneId in (select ZoneId from DigitalSentry..ZoneDigitalConfig where DigitalInputPointId in (select DigitalInputPointId from DigitalSentry..DigitalInputPoint where DigitalInputPointNumber = @DigitalInputPointNumber))) and DigitalSentry..CameraAssignment.VideoDeviceInputId = DigitalSentry..VideoInputDevice.VideoInputDeviceId";


            SqlConnectionStringBuilder sql = null;
            SqlConnection cnn = null;
            SqlDataReader reader = null;

            // The first attempt targets host + INSTANCE. On any failure the loop retries once
            // against the bare host, for example "<ip>\DS_MSSQLSERVER" and then "<ip>".
            string datasource = INSTANCE;

            bool tryAgain;

            // Try to connect with instance
            do
            {
                tryAgain = false;

                try
                {
                    // setup the connection string
                    sql = new SqlConnectionStringBuilder();
                    sql.DataSource = ip + datasource;
                    sql.UserID = username;
                    sql.Password = password;
                    // dbmssocn selects TCP/IP as the network library.
                    sql.NetworkLibrary = "dbmssocn";
                    sql.InitialCatalog = "DigitalSENTRY";
                    // The timeout applies per attempt, so an unreachable server can cost two
                    // 5-second connect timeouts before the call gives up.
                    sql.ConnectTimeout = 5;
                    sql.PersistSecurityInfo = false;
                    sql.IntegratedSecurity = false;

                    // Try connecting to the database with the connection string
                    cnn = new SqlConnection(sql.ConnectionString);
                    cnn.Open();

                    // Set up the cmd to execute
                    SqlCommand cmd = cnn.CreateCommand();
                    cmd.CommandText = cmdTxt;
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.AddWithValue("@DigitalInputPointNumber", digitalInputNum);
                   
                    // Execute the reader to grab all the cameras
                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // InputOnVau is the alias the query gives VideoInputDeviceNumber. Renaming
                        // either side breaks this lookup.
                        int camOrdinal = reader.GetOrdinal("VideoInputNumber");
                        int vauOrdinal = reader.GetOrdinal("InputOnVau");

                        int cameraChasIn = Convert.ToInt32(reader[camOrdinal]);
                        int vauIn = Convert.ToInt32(reader[vauOrdinal]);

                        // Each device spans 32 numbers, so device 2, input 5 gives (2 - 1) * 32 +
                        // 5 = 37.
                        string camera = (((vauIn - 1) * 32) + (cameraChasIn)).ToString();

                        // Add it to the return object
                        ret.Add(camera);
                    }
                }
                catch (Exception ex)
                {
                    // Only the first failure retries. The second is rethrown with the original
                    // message text, without the original exception attached.
                    if (datasource == INSTANCE)
                    {
                        datasource = string.Empty;
                        tryAgain = true;
                    }
                    else
                    {
                        // Set this object out of precaution
                        ret = null;
                        throw new Exception("Caught exception trying to get mapped cameras to alarm:" + ex.Message);
                    }
                }
                finally
                {
                    if (reader != null)
                    {
                        // Housekeeping
                        reader.Close();
                        reader.Dispose();
                    }

                    if (cnn != null)
                    {
                        // Housekeeping
                        cnn.Close();
                        cnn.Dispose();
                    }
                }
            } while (tryAgain);

            return ret;
        }


        /// <summary>
        /// -1337 is not positive, so this overload never appends a camera suffix.
        /// </summary>
        public static bool EnterLogEntry(string username, string password, string ipAddress, LogType logType)
        {
            return EnterLogEntry(username, password, ipAddress, -1337, logType);
        }
        /// <summary>
        /// This method handles entering the log file into the database.  It logs in as a specific user, in this
        /// case the API user
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public static bool EnterLogEntry(string username, string password, string ipAddress, int cameraNumber, LogType logType)
        {
            // Returns false instead of throwing when both the named instance and the bare host
            // fail, because every exception is swallowed.
            bool ret = false;

            // Gets the string values of the specific log type
            string logTypeStr;
            string logTypeDesc;
            DigestLogType(logType, out logTypeStr, out logTypeDesc);

            // Allows for appending the camera number at the end if it's filled in
            if (cameraNumber > 0)
            {
                // Only positive numbers add the suffix. For example, camera 4 gives "...issued
                // from the client by the user on camera 4".
                logTypeDesc = logTypeDesc + " on camera " + cameraNumber.ToString();
            }

            SqlConnectionStringBuilder sql = null;
            SqlConnection cnn = null;
            
            string datasource = INSTANCE;
            
            bool tryAgain;

            // Try to connect with instance
            do
            {
                tryAgain = false;

                try
                {
                    // setup the connection string
                    sql = new SqlConnectionStringBuilder();
                    sql.DataSource = ipAddress + datasource;
                    sql.UserID = username;
                    sql.Password = password;
                    sql.NetworkLibrary = "dbmssocn";
                    sql.InitialCatalog = "DigitalSENTRY";
                    sql.ConnectTimeout = 5;
                    sql.PersistSecurityInfo = false;
                    sql.IntegratedSecurity = false;

                    // Try connecting to the database with the connection string
                    cnn = new SqlConnection(sql.ConnectionString);
                    cnn.Open();

                    SqlCommand cmd = cnn.CreateCommand();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.CommandText = "sp_FLLogWrite";

                    cmd.Parameters.AddWithValue("@Type", logTypeStr);
                    cmd.Parameters.AddWithValue("@Username", username);
                    cmd.Parameters.AddWithValue("@IPAddress", ipAddress);
                    // The log name goes in with its spaces removed, as "JpegExportService".
                    cmd.Parameters.AddWithValue("@ObjectDesc", EVENT_LOG_NAME.Replace(" ", ""));
                    cmd.Parameters.AddWithValue("@ChangeDesc", logTypeDesc);

                    cmd.ExecuteNonQuery();

                    ret = true;
                }
                catch (Exception)
                {
                    if (datasource == INSTANCE)
                    {
                        datasource = string.Empty;
                        tryAgain = true;
                    }
                }
                finally
                {
                    if (cnn != null)
                    {
                        // Housekeeping
                        cnn.Close();
                        cnn.Dispose();
                    }
                }

            } while (tryAgain);

            return ret;
        }
        
        /// <summary>
        /// This method will digest the log enumeration.  This is mainly for code beautification, if that is at all possible with this type of program.
        /// When I wanted to add a new enumeration, I would also have to update all the switch statements that are used for the string.OK, so maybe it
        /// didn't simplify things much, but helped me identify pieces on how to add a new enumeration.
        /// </summary>
        /// <param name="logType"></param>
        /// <param name="logTypeStr"></param>
        /// <param name="logTypeDesc"></param>
        public static void DigestLogType(LogType logType, out string logTypeStr, out string logTypeDesc)
        {
            logTypeStr = string.Empty;
            logTypeDesc = string.Empty;

            // A new LogType member needs its own case here, or it is logged as "Unknown Log Type".
            switch (logType)
            {
                case LogType.UNABLE_COMMUNICATE_WITH_SERVICE:
                    logTypeStr = "Service Unreachable";
                    logTypeDesc = "An attempt failed to communicate to the jpeg export service by the user";
                    break;
                case LogType.REAL_ALARM_FROM_SERVER:
                    logTypeStr = "Real Alarm";
                    logTypeDesc = "A Real Alarm has been issued from the server by the user";
                    break;
                case LogType.REAL_ALARM_FROM_CLIENT:
                    logTypeStr = "Real Alarm";
                    logTypeDesc = "A Real Alarm has been issued from the client by the user";
                    break;
                case LogType.FALSE_ALARM_FROM_SERVER:
                    logTypeStr = "False Alarm";
                    logTypeDesc = "A False Alarm has been issued from the server by the user";
                    break;
                case LogType.FALSE_ALARM_FROM_CLIENT:
                    logTypeStr = "False Alarm";
                    logTypeDesc = "A False Alarm has been issued from the client by the user";
                    break;
                case LogType.STOP_ALARM_FROM_SERVER:
                    logTypeStr = "Stop Alarm";
                    logTypeDesc = "A Stop Alarm has been issued from the server by the user";
                    break;
                case LogType.STOP_ALARM_FROM_CLIENT:
                    logTypeStr = "Stop Alarm";
                    logTypeDesc = "A Stop Alarm has been issued from the client by the user";
                    break;
                case LogType.TEXT_MESSAGE_FROM_SERVER:
                    logTypeStr = "Text Note";
                    logTypeDesc = "A Text Note has been issued from the server by the user";
                    break;
                case LogType.TEXT_MESSAGE_FROM_CLIENT:
                    logTypeStr = "Text Note";
                    logTypeDesc = "A Text Note has been issued from the client by the user";
                    break;
                case LogType.TEST_FROM_SERVER:
                    logTypeStr = "Test";
                    logTypeDesc = "A Test has been issued from the server by the user";
                    break;
                case LogType.TEST_FROM_CLIENT:
                    logTypeStr = "Test";
                    logTypeDesc = "A Test has been issued from the client by the user";
                    break;
                default:
                    logTypeStr = "Unknown Log Type";
                    logTypeDesc = "An unknown log type has been accessed by the user";
                    break;
            }
        }
        #endregion
    }
}
