using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Resources;

namespace PriraVik.Data
{
  /// <summary>
  /// Returns localized strings.  Uses the local.resx resource file
  /// </summary>
  public static class LocalString
  {
    /// <summary>
    /// Returns a string from the resource file based on the key provided
    /// </summary>
    /// <param name="Key">Key to use to search for localized string</param>
    /// <returns>The Localized String</returns>
    public static string Get(string Key)
    {
      // A new ResourceManager is built on every call. Its base name must match the embedded
      // resource name PriraVik.Data.local.
      ResourceManager rm = new ResourceManager("PriraVik.Data.local", Assembly.GetExecutingAssembly());
      if (rm == null)
        return "UNKNOWN";

      // GetString returns null for a key absent from the resources, so callers can get null here.
      return rm.GetString(Key);
    }
  }
}
