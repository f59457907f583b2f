/*
 * Two equality comparers that let collections of Report objects be grouped or de-duplicated.
 * ReportComparer treats two reports as equal when they have the same concrete type name,
 * destination path, style and system IP text. ReportTypeComparer compares by concrete type name
 * alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Reports
{
    internal class ReportComparer : IEqualityComparer<Report>
    {
        public bool Equals(Report x, Report y)
        {
            bool isEqual = true;

            // Type.Name carries no namespace, so two report classes with the same short name in
            // different namespaces compare equal.
            isEqual = isEqual && x.GetType().Name.Equals(y.GetType().Name);
            isEqual = isEqual && x.Destination.FullName.Equals(y.Destination.FullName);
            isEqual = isEqual && x.Style.Equals(y.Style);
            // Compares the IP addresses as text, not through DSSystem equality.
            isEqual = isEqual && x.System.IPAddress.ToString().Equals(y.System.IPAddress.ToString());

            return isEqual;
        }

        public int GetHashCode(Report obj)
        {
            // XORs the hashes of the same four values that Equals compares, so reports that are
            // equal always hash alike. A null Destination, Style or System throws here and in
            // Equals.
            return obj.GetType().Name.GetHashCode() ^
                obj.Destination.FullName.GetHashCode() ^
                obj.Style.GetHashCode() ^
                obj.System.IPAddress.ToString().GetHashCode();
        }
    }
	
    internal class ReportTypeComparer : IEqualityComparer<Report>
    {
        public bool Equals(Report x, Report y)
        {
            bool isEqual = true;

            isEqual = isEqual && x.GetType().Name.Equals(y.GetType().Name);

            return isEqual;
        }

        public int GetHashCode(Report obj)
        {
            return obj.GetType().Name.GetHashCode();
        }
    }

}
