using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Syraro;
using Xunit;

namespace Client.Tests.Main
{
    // The note asked for when an alarm is cleared (AlarmNote): Save takes the trimmed note once one
    // is typed that is not the generic description; Cancel leaves no note. And the codes that the
    // JPEG export's alarm setup (Alarms.AlarmConfig) links the alarm inputs to.
    public class AlarmNoteTests
    {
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
    }
}
