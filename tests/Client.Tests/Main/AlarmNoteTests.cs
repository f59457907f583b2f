using System;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObraNia.Sources;
using Syraro;
using Xunit;

namespace Client.Tests.Main
{
    // The note asked for when an alarm is cleared (AlarmNote): Save takes the trimmed note once one
    // is typed that is not the generic description; Cancel leaves no note. And the codes that the
    // JPEG export's alarm setup (Alarms.AlarmConfig) links the alarm inputs to. And the error
    // levels that the alarm poller (Alarms.DSMessages) asks a recorder for.
    public class AlarmNoteTests
    {
        private sealed class RightsDvr : DVRSystem
        {
            private readonly UserRightList[] _rights;

            public RightsDvr(params UserRightList[] rights)
                : base("dvr", "10.0.0.5", 18772, "user", "pw", SystemType.DigitalSENTRY)
            {
                _rights = rights;
            }

            internal override bool HasUserRight(UserRightList r) { return _rights.Contains(r); }
        }

        private static SqlCommand ErrorMessagesCommand(IDVRSystem dvr)
        {
            return (SqlCommand)typeof(Syraro.Alarms.DSMessages)
                .GetMethod("GetErrorMessagesCommand", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { dvr, new SqlConnection() });
        }

        private static T Part<T>(Form window, string field)
        {
            return (T)window.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
        }

        [Fact]
        public void SaveTakesATypedNoteTrimmedAndCancelLeavesNone()
        {
            using (AlarmNote window = new AlarmNote(isMassAcknowledged: true))
            {
                TextBox note = Part<TextBox>(window, "txtAlarmNote");
                Button save = Part<Button>(window, "btnSaveNote");
                window.Show();

                Assert.False(save.Enabled);
                note.Text = "   ";
                Assert.False(save.Enabled);
                note.Text = " Generic Alarm Description... ";
                Assert.False(save.Enabled);
                note.Text = "  Door forced, guard sent ";
                Assert.True(save.Enabled);

                save.PerformClick();
                Assert.Equal("Door forced, guard sent", window.SavedAlarmNote);
                Assert.False(window.Visible);
            }

            using (AlarmNote window = new AlarmNote())
            {
                window.Show();
                Part<TextBox>(window, "txtAlarmNote").Text = "Door forced";
                Part<Button>(window, "btnCancelNote").PerformClick();

                Assert.Equal(string.Empty, window.SavedAlarmNote);
                Assert.False(window.Visible);
            }
        }

        [Fact]
        public void AnAlarmCodeIsCreatedOnlyFromThreeTypedCharacters()
        {
            using (var dialog = new Syraro.Alarms.AlarmConfig())
            {
                ListBox assigned = Part<ListBox>(dialog, "listBoxAlarmsAssignedToEvent");
                ListBox codes = Part<ListBox>(dialog, "listBoxExistingEventIds");
                MethodInfo add = dialog.GetType().GetMethod("buttonSaveAssignedAlarms_Click", BindingFlags.Instance | BindingFlags.NonPublic);

                // Nothing typed yet: the box still holds its placeholder.
                assigned.Items.Add("Alarm 01");
                add.Invoke(dialog, new object[] { null, EventArgs.Empty });
                Assert.Empty(codes.Items);

                Part<TextBox>(dialog, "textBoxEventId").Text = "A01";
                add.Invoke(dialog, new object[] { null, EventArgs.Empty });
                Assert.Equal("A01", Assert.Single(codes.Items.Cast<object>()).ToString());
            }
        }

        [Fact]
        public void OnlyTheErrorLevelsTheUserMaySeeAreAskedFor()
        {
            SqlCommand critical = ErrorMessagesCommand(new RightsDvr(UserRightList.CriticalMessage));
            Assert.Equal("2", critical.Parameters["Critical"].Value);
            Assert.Equal(DBNull.Value, critical.Parameters["Warning"].Value);
            Assert.Equal(DBNull.Value, critical.Parameters["Info"].Value);

            // A user polled only for zone alarms, with none of the three rights, is asked for no level.
            Assert.Null(ErrorMessagesCommand(new RightsDvr(UserRightList.AlarmActivity)));
        }
    }
}
