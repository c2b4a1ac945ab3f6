using System.IO;

namespace PriraVik.Data.Config.Writers
{
    public class FFTSettingsWriter : IInstanceWriter<FFTSettings>, IInstanceWriter
    {
        public void Write(FFTSettings instance, Stream stream)
        {
            // Disposing the writer flushes the text and closes the stream that was passed in.
            using(StreamWriter writer = new StreamWriter(stream))
            {
                ConfigUtils.WriteHeader(writer, "FFTSettings", "4.5.3.28");
                Write_4_5_3_28(writer, instance);
            }
        }

        /// <summary>
        /// Writes the three oldest fields, which lead every layout.
        /// </summary>
        private void Write_1_0(StreamWriter writer, FFTSettings instance)
        {
            ConfigUtils.WriteLine(writer, 0, "ShowTips", instance.ShowTips);
            ConfigUtils.WriteLine(writer, 0, "LastTip", instance.LastTip);
            ConfigUtils.WriteLine(writer, 0, "FirstRunSinceUpdate", instance.FirstRunSinceUpdate);
        }

        /// <summary>
        /// Extends the 1.0 layout with LastVersion.
        /// </summary>
        private void Write_4_5_2_13(StreamWriter writer, FFTSettings instance)
        {
            Write_1_0(writer, instance);
            ConfigUtils.WriteLine(writer, 0, "LastVersion", instance.LastVersion);
        }

        private void Write_4_5_3_20(StreamWriter writer, FFTSettings instance)
        {
            Write_4_5_2_13(writer, instance);
            ConfigUtils.WriteLine(writer, 0, "PrintScale", instance.PrintScale);
            ConfigUtils.WriteLine(writer, 0, "RowsForQuickView", instance.RowsForQuickView);
            ConfigUtils.WriteLine(writer, 0, "RowsForSample", instance.RowsForSample);
            ConfigUtils.WriteLine(writer, 0, "RowsPerPage", instance.RowsPerPage);
        }

        /// <summary>
        /// Appends window placement after all earlier fields, so these lines always come last.
        /// </summary>
        private void Write_4_5_3_28(StreamWriter writer, FFTSettings instance)
        {
            Write_4_5_3_20(writer, instance);

            ConfigUtils.WriteLine(writer, 0, "MainWindowX", instance.MainWindowX);
            ConfigUtils.WriteLine(writer, 0, "MainWindowY", instance.MainWindowY);
            ConfigUtils.WriteLine(writer, 0, "MainWindowHeight", instance.MainWindowHeight);
            ConfigUtils.WriteLine(writer, 0, "MainWindowWidth", instance.MainWindowWidth);
            // The Enum overload writes the state's member name, which ReadLine<T> can parse back
            // with Enum.Parse.
            ConfigUtils.WriteLine(writer, 0, "MainWindowState", instance.MainWindowState);
            ConfigUtils.WriteLine(writer, 0, "MainWindowScreenIndex", instance.MainWindowScreenIndex);
        }
    }
}
