using System;
using System.Reflection;
using System.Windows.Forms;
using Integral.Common.Persistence;
using Syraro.Tasks;
using Xunit;

namespace Client.Tests.Main
{
    // The password change window (UpdatePassword): the entries it accepts, and the change it
    // then asks the system's database for. Nothing listens for the database here.
    public class PasswordChangeTests
    {
        private static void Enter(UpdatePassword window, string field, string text)
        {
            ((TextBox)typeof(UpdatePassword).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).Text = text;
        }

        private static object Call(UpdatePassword window, string method, IIntegralSystem system)
        {
            return typeof(UpdatePassword).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { system });
        }

        [Fact]
        public void AnAcceptedEntryIsAskedOfTheDatabaseAndTheSystemKeepsItsPasswordWhenThatFails()
        {
            IntegralSystem system = new IntegralSystem("Lobby", "127.0.0.1") { Username = "operator", Password = "old pass" };
            using (UpdatePassword window = new UpdatePassword(system, "Lobby"))
            {
                // Spaces are not part of a password: "oldpass" is the old password.
                Enter(window, "oldPasswordTextBox", "oldpass");
                Enter(window, "newPasswordTextBox", "Camera7");
                Enter(window, "confirmPasswordTextBox", "Camera7");

                Assert.True((bool)Call(window, "ValidatePassword", system));

                Call(window, "ChangePassword", system);
                Assert.Equal(UpdatePassword.Error.CHANGING_CREDENTIALS, window.LastError);
                Assert.Equal("Camera7", window.Password);
                Assert.Equal("old pass", system.Password);
            }
        }
    }
}
