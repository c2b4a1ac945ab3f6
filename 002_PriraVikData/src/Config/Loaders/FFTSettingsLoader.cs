/*
 * Restores saved application settings from a text stream whose header names the file type and
 * version. Each version's reader first runs the reader for the previous version, then reads the
 * values that version added, so a newer file is the older layout plus extra entries. An unknown
 * type or version leaves instance unchanged.
 */
using System.Windows.Forms;
using System.IO;

namespace PriraVik.Data.Config.Loaders
{
	public class FFTSettingsLoader : IInstanceLoader<FFTSettings>
	{
		public void Load(ref FFTSettings instance, Stream stream)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				// Read the header line. 
				string fileType; string version;
				// The header must come first; type and version decide which chain of readers runs
				// below.
				ConfigUtils.ReadHeader(reader, out fileType, out version);

				// If we can handle the filetype.
				if (fileType == "FFTSettings")
				{
					// Load based on file version/
					if (version == "1.0") Load_1_0(reader, ref instance);
					else if (version == "4.5.2.13") Load_4_5_2_13(reader, ref instance);
					else if (version == "4.5.3.20") Load_4_5_3_20(reader, ref instance);
					else if (version == "4.5.3.28") Load_4_5_3_28(reader, ref instance);
				}
			}
		}

		private void Load_1_0(StreamReader reader, ref FFTSettings instance)
		{
			instance.ShowTips = ConfigUtils.ReadLine<bool>(reader, "ShowTips");
			instance.LastTip = ConfigUtils.ReadLine<int>(reader, "LastTip");
			instance.FirstRunSinceUpdate = ConfigUtils.ReadLine<bool>(reader, "FirstRunSinceUpdate");
		}

		private void Load_4_5_2_13(StreamReader reader, ref FFTSettings instance)
		{
			Load_1_0(reader, ref instance);
			instance.LastVersion = ConfigUtils.ReadLine<string>(reader, "LastVersion");
		}

		private void Load_4_5_3_20(StreamReader reader, ref FFTSettings instance)
		{
			Load_4_5_2_13(reader, ref instance);
			instance.PrintScale = ConfigUtils.ReadLine<float>(reader, "PrintScale");
			instance.RowsForQuickView = ConfigUtils.ReadLine<int>(reader, "RowsForQuickView");
			instance.RowsForSample = ConfigUtils.ReadLine<int>(reader, "RowsForSample");
			instance.RowsPerPage = ConfigUtils.ReadLine<int>(reader, "RowsPerPage");
		}

		private void Load_4_5_3_28(StreamReader reader, ref FFTSettings instance)
		{
			Load_4_5_3_20(reader, ref instance);
			instance.MainWindowX = ConfigUtils.ReadLine<int>(reader, "MainWindowX");
			instance.MainWindowY = ConfigUtils.ReadLine<int>(reader, "MainWindowY");
			instance.MainWindowHeight = ConfigUtils.ReadLine<int>(reader, "MainWindowHeight");
			instance.MainWindowWidth = ConfigUtils.ReadLine<int>(reader, "MainWindowWidth");
			// The window state is stored as a WinForms FormWindowState value, which is why this
			// file references System.Windows.Forms.
			instance.MainWindowState = ConfigUtils.ReadLine<FormWindowState>(reader, "MainWindowState");
			instance.MainWindowScreenIndex = ConfigUtils.ReadLine<int>(reader, "MainWindowScreenIndex");
		}
	}
}
