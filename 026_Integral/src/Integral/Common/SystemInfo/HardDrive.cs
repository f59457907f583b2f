using System.Management;

namespace Integral.Common.SystemInfo
{
}
