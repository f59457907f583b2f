using System;
using System.Globalization;
using System.Threading;
using Integral.DigitalSENTRY;
using Xunit;

namespace Client.Tests.DigitalSENTRY
{
    public class DSVBResourcesTests
    {
        [Fact]
        public void GetString_ReturnsTheResourceString_AndNullForAnUnknownName()
        {
            var resources = new DSVBResources();

            Assert.Equal("File Not Found.", resources.GetString("File Not Found."));
            Assert.Null(resources.GetString("No such string"));
        }

        [Fact]
        public void SetCurrentCulture_SwitchesTheThreadCulture_AndRejectsAnUnknownOne()
        {
            // The test changes the thread's UI culture, so finally restores it and later tests on
            // this thread are not affected.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                var resources = new DSVBResources();
                resources.SetCurrentCulture("fr-FR");
                Assert.Equal("fr-FR", resources.GetCurrentCultureString());
                // The neutral resources still answer for a culture that has none of its own.
                Assert.Equal("Overwrite existing file?", resources.GetString("Overwrite existing file?"));

                // An unknown culture name throws and leaves the previous culture in place, as the
                // next assertion checks.
                Assert.ThrowsAny<ArgumentException>(() => resources.SetCurrentCulture("not a culture"));
                Assert.Equal("fr-FR", resources.GetCurrentCultureString());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }
    }
}
