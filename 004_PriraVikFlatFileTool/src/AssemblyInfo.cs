using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("PriraVik.FlatFileTool")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("PriraVik Corporation")]
[assembly: AssemblyProduct("PriraVik Flat File Tool")]
[assembly: AssemblyCopyright("Copyright © PriraVik 2015")]
[assembly: AssemblyTrademark("FlatFileTool")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("4.5.3.61")]
[assembly: AssemblyFileVersion("4.5.3.61")]
[assembly: ComVisible(false)]
