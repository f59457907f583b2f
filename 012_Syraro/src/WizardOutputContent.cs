/*
 * Wraps a wizard as output content so the output area can show, hide and close it like other
 * content. The wizard is started into this control when it is constructed, and again when the
 * content becomes visible while the wizard is stopped. Dispose closes a running wizard and clears
 * the displayed content. Text and Description prefer values set explicitly and otherwise come from
 * the wizard.
 */
using System;
using System.Windows.Controls;

namespace Syraro
{
    // WizardOutputContent class
    //
    // Instances of this class will be added to output in a running instance of an application.
    // The application will manage the appearance of the wizard in the current layout.
    //

    class WizardOutputContent : ContentControl, IOutputContent, IDisposable
    {
        #region Members

        ObraNia.UI.Windows.Wizard _wizard = null;
        string _decription = null;
        string _text = null;
        string _type = null;
        /// <summary>
        /// Backs the IsVisible declared here, which hides the read-only IsVisible inherited from
        /// UIElement. Code that reads the property through the base type gets the inherited value
        /// instead.
        /// </summary>
        bool _isVisible = true;

        #endregion

        #region Constructors

        public WizardOutputContent()
        {
        }

        public WizardOutputContent(ObraNia.UI.Windows.Wizard wiz)
        {
            _wizard = wiz;
            if (wiz != null)
            {
                // Passes this control to the wizard's Run only when the wizard is not already
                // running, so a running wizard is not started again.
                if (!wiz.IsRunning)
                    wiz.Run(this);
            }
        }

        #endregion

        #region Properties

        public ObraNia.UI.Windows.Wizard Wizard
        {
            get { return _wizard; }
        }

        #endregion

        #region IOutputContent Members

        public string Description
        {
            get
            {
                // A null or empty value counts as unset. It then falls back to the wizard's
                // Description, or to null when there is no wizard.
                if (string.IsNullOrEmpty(_decription))
                {
                    var wiz = Wizard;
                    if (wiz != null)
                        return wiz.Description;
                }
                else
                    return _decription;

                return null;
            }
            set { _decription = value; }
        }

        public string Text
        {
            get
            {
                // Same fallback as Description, using the wizard's Name, and "Wizard" when there
                // is no wizard.
                if (string.IsNullOrEmpty(_text))
                {
                    var wiz = Wizard;
                    if (wiz != null)
                        return (wiz.Name);
                }
                else
                    return _text;

                return "Wizard";
            }
            set
            {
                _text = value;
            }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool CanDispose
        {
            get
            {
                var wiz = Wizard;
                // A running wizard decides through CanClose; a stopped or missing wizard can
                // always be disposed.
                if (wiz != null && Wizard.IsRunning)
                    return (wiz.CanClose());
                return true;
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                // Becoming visible restarts a stopped wizard. Setting the value to false only
                // stores the flag and leaves a running wizard running.
                if (IsVisible)
                {
                    var wiz = Wizard;
                    if (wiz != null)
                    {
                        if (!wiz.IsRunning)
                            wiz.Run(this);
                    }
                }
            }
        }

        public void Dispose()
        {
            var wiz = Wizard;
            if (wiz != null)
            {
                if (wiz.IsRunning)
                    wiz.Close();
            }
            Content = null;
        }

        #endregion
    }
}
