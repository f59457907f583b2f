/*
 * Serves localized strings from the DSStrings resource set embedded in this assembly, through a
 * COM-visible class. SetCurrentCulture changes the calling thread's UI culture and rebuilds the
 * ResourceManager. GetString then looks up a string by name in the culture set on the calling
 * thread.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Resources;
using System.Diagnostics;
using System.Threading;

namespace Integral.DigitalSENTRY
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients reach these members only through IDSVBResources.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
     Guid("32D4B169-25FC-4c6a-A039-4CF1DBFD7F53")]
    public class DSVBResources:IDSVBResources
    {
        private ResourceManager rm;

        public DSVBResources()
        {
            rm = new ResourceManager("Integral.DigitalSENTRY.DSStrings", this.GetType().Assembly);
        }

        #region IDSVBResources Members

        public void SetCurrentCulture(string Culture)
        {
            try
            {
                // Passing true lets user overrides of the culture's settings apply; an unknown
                // culture name throws an ArgumentException, which is handled below.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Culture,true);
                rm = new ResourceManager("Integral.DigitalSENTRY.DSStrings", this.GetType().Assembly);
            }
            catch (ArgumentException ae)
            {
                Trace.WriteLine("SetCurrentCulture ERROR: Invalid Culture: " + Culture);
                Trace.WriteLine("Culture is set to: " + GetCurrentCultureString());
                // Invalid culture names are rethrown to the caller after logging; any other
                // failure is only traced and swallowed.
                throw ae;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("SetCurrentCulture ERROR: " + ex.ToString());
            }
        }

        public string GetString(string StringName)
        {
            try
            {
                return rm.GetString(StringName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DSVBResources.GetString ERROR: " + ex.ToString());
                // On failure the exception text is returned in place of the resource value.
                return (ex.ToString());
            }
        }

        #endregion

        #region IDSVBResources Members


        public string GetCurrentCultureString()
        {
            try
            {
                return Thread.CurrentThread.CurrentUICulture.Name.ToString();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DSVBResources.GetCurrentCultureString ERROR: " + ex.ToString());
                return ("");
            }
        }
        #endregion
    }
}
