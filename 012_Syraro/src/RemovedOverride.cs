/*
 * Callback delegate invoked with only the sender and no event data.
 */
using ObraNia.Sources.UI;
using System.Windows.Forms;
using System.Windows;
using Integral.Common.Utility;
using System.Windows.Controls;

namespace Syraro
{
    public delegate void RemovedOverride(object sender);
}
