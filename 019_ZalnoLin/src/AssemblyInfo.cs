using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: System.Reflection.AssemblyCompanyAttribute("")]
[assembly: System.Reflection.AssemblyConfigurationAttribute("")]
[assembly: System.Reflection.AssemblyCopyrightAttribute("Copyright ©  Northwind Traders 2023")]
[assembly: System.Reflection.AssemblyDescriptionAttribute("")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("7.19.78.11558")]
[assembly: System.Reflection.AssemblyProductAttribute("ZalnoLin")]
[assembly: System.Reflection.AssemblyTitleAttribute("ZalnoLin")]
[assembly: System.Reflection.AssemblyTrademarkAttribute("")]
[assembly: System.Reflection.AssemblyVersionAttribute("7.19.78.11558")]
