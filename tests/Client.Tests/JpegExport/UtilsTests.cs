using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using JpegExportAPI;
using JpegExportAPI.Tcp;
using Xunit;

namespace Client.Tests.JpegExport
{
    public class UtilsTests
    {
        [Theory]
        [InlineData(InitialAlarmInfo.AlmType.Valid, "Real")]
        [InlineData(InitialAlarmInfo.AlmType.False, "False")]
        public void CreateInitialTextMessage_LaysOutTheAlarm(InitialAlarmInfo.AlmType type, string kind)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under a custom format the date and time separators and the AM and PM marks follow
            // the current culture; the invariant culture fixes them for the expected text and is
            // put back in finally for other tests on this thread.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                string text = Utils.CreateInitialTextMessage(new InitialAlarmInfo
                {
                    AlarmType = type,
                    AlarmMessage = "Alarm occurred on trigger number 4",
                    AlarmSite = "12",
                    AlarmDate = new DateTime(2024, 3, 5, 14, 6, 9),
                    ConfirmDate = new DateTime(2024, 3, 5, 9, 7, 1),
                    User = "operator",
                    Comments = "checked on camera",
                });

                // Day comes before month and the clock is twelve-hour: 14:06:09 on 5 March shows
                // as 05/03/2024 02:06:09 PM.
                Assert.Equal("Alarm Type: " + kind + " Alarm\r\n\r\nAlarm Message:\r\nAlarm occurred on trigger number 4\r\n\r\n" +
                             "Alarm Site: 12\r\nAlarm Date: 05/03/2024 02:06:09 PM\r\nConfirm Date: 05/03/2024 09:07:01 AM\r\n\r\n" +
                             "User: operator\r\n\r\nComments:\r\nchecked on camera", text);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// A value outside the enum, such as 99, gives the unknown pair instead of throwing.
        /// </summary>
        [Theory]
        [InlineData(Utils.LogType.UNABLE_COMMUNICATE_WITH_SERVICE, "Service Unreachable", "An attempt failed to communicate to the jpeg export service by the user")]
        [InlineData(Utils.LogType.TEXT_MESSAGE_FROM_CLIENT, "Text Note", "A Text Note has been issued from the client by the user")]
        [InlineData(Utils.LogType.REAL_ALARM_FROM_CLIENT, "Real Alarm", "A Real Alarm has been issued from the client by the user")]
        [InlineData(Utils.LogType.FALSE_ALARM_FROM_SERVER, "False Alarm", "A False Alarm has been issued from the server by the user")]
        [InlineData(Utils.LogType.STOP_ALARM_FROM_CLIENT, "Stop Alarm", "A Stop Alarm has been issued from the client by the user")]
        [InlineData(Utils.LogType.TEST_FROM_SERVER, "Test", "A Test has been issued from the server by the user")]
        [InlineData((Utils.LogType)99, "Unknown Log Type", "An unknown log type has been accessed by the user")]
        public void DigestLogType_GivesTheLogTypeAndDescription(Utils.LogType logType, string type, string description)
        {
            Utils.DigestLogType(logType, out string logTypeStr, out string logTypeDesc);

            Assert.Equal(type, logTypeStr);
            Assert.Equal(description, logTypeDesc);
        }

        [Fact]
        public void Encrypt_GivesTheSameCipherEveryTimeAndDecryptsBack()
        {
            // The non-ASCII letter checks that the text survives encoding both ways.
            string cipher = Utils.Encrypt("smtp pässword", "key");

            Assert.NotEqual("smtp pässword", cipher);
            // The same text and key always give the same cipher; another key gives another cipher.
            Assert.Equal(cipher, Utils.Encrypt("smtp pässword", "key"));
            Assert.NotEqual(cipher, Utils.Encrypt("smtp pässword", "other key"));
            Assert.Equal("smtp pässword", Utils.Decrypt(cipher, "key"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void EncryptAndDecrypt_PassEmptyTextThrough(string text)
        {
            // Null and empty come back unchanged from both calls rather than throwing.
            Assert.Equal(text, Utils.Encrypt(text, "key"));
            Assert.Equal(text, Utils.Decrypt(text, "key"));
        }

        [Fact]
        public void AlarmIds_ReadBackAsSerialized()
        {
            var ids = new Dictionary<string, List<string>> { { "1", new List<string> { "a", "b" } }, { "2", new List<string>() } };

            Dictionary<string, List<string>> back = Utils.DeserializeAlarmIds(Utils.SerializeAlarmIds(ids));

            // Keys come back in the order they were added.
            Assert.Equal(new[] { "1", "2" }, back.Keys);
            Assert.Equal(ids["1"], back["1"]);
            // An empty list comes back as an empty list, not null.
            Assert.Empty(back["2"]);
        }

        [Fact]
        public void DeserializeAlarmIds_OfEmptyConfigIsNull()
        {
            // Empty input gives null, not an empty dictionary, so callers have to check for null.
            Assert.Null(Utils.DeserializeAlarmIds(string.Empty));
        }

        [Theory]
        [InlineData("127.0.0.1", "127.0.0.1")]
        [InlineData(null, "")]
        public void MakeSureIsIp_GivesTheAddressOrEmpty(string host, string expected)
        {
            // A null host gives an empty string, not null.
            Assert.Equal(expected, Utils.MakeSureIsIp(host));
        }
    }
}
