/*
 * Maps a file type value to a new exporter object and gives every mapped exporter the same output
 * path, delimiter, optional quote character and connection provider. Nine file types have their
 * own exporter class. Any other value falls to Exporter_Unknown. The factory keeps no state, so
 * each Build call returns a fresh instance and may be called any number of times.
 */
using PriraVik.Data.Database;

namespace PriraVik.Data.Export
{
    public class ExporterFactory
	{
		/// <summary>
		/// Returns the exporter for fileType. The other four arguments are assigned to its
		/// properties without any check, so a null filePath, a null connectionProvider or a null
		/// quote reaches the exporter as it is.
		/// </summary>
		public IExporter Build(FFTFileType fileType, string filePath, char delimiter, char? quote, ISqlConnectionProvider connectionProvider)
		{
			// Each case sets the four properties in an object initializer, which runs after the
			// parameterless constructor. To add a file type, add a case here and a matching
			// exporter class.
			switch (fileType)
			{
				// FBO
                case FFTFileType.FBOExpressGround:
					return new Exporter_FBOExpressGround
					{
                        FilePath = filePath,
						Delimiter = delimiter,
						Quote = quote,
						ConnectionProvider = connectionProvider
					};

                // FBOExpressGround2011 and FBOExpressGroundJan15 are separate enum values with
                // their own classes, so choosing FBOExpressGround never gives either of those
                // layouts.
                case FFTFileType.FBOExpressGround2011:
                    return new Exporter_FBOExpressGround_2011
                    {
                        FilePath = filePath,
                        Delimiter = delimiter,
                        Quote = quote,
                        ConnectionProvider = connectionProvider
                    };

                case FFTFileType.FBOExpressGroundJan15:
                    return new Exporter_FBOExpressGround_Jan15
                    {
                        FilePath = filePath,
                        Delimiter = delimiter,
                        Quote = quote,
                        ConnectionProvider = connectionProvider
                    };

				case FFTFileType.FBOSmartPost:
					return new Exporter_FBOSmartPost
					{
                        FilePath = filePath,
						Delimiter = delimiter,
						Quote = quote,
						ConnectionProvider = connectionProvider
					};

                // EDI
                case FFTFileType.EDIExpressGroundJAN15:
                    return new Exporter_EDIExpressGround_Jan15
                    {
                        FilePath = filePath,
                        Delimiter = delimiter,
                        Quote = quote,
                        ConnectionProvider = connectionProvider
                    };
				case FFTFileType.EDIExpressGround:
					return new Exporter_EDIExpressGround
					{
                        FilePath = filePath,
						Delimiter = delimiter,
						Quote = quote,
						ConnectionProvider = connectionProvider
					};

                case FFTFileType.EDISmartPostJan15:
                    return new Exporter_EDISmartPost_Jan15
                    {
                        FilePath = filePath,
                        Delimiter = delimiter,
                        Quote = quote,
                        ConnectionProvider = connectionProvider
                    };

				case FFTFileType.EDISmartPost:
					return new Exporter_EDISmartPost
					{
                        FilePath = filePath,
						Delimiter = delimiter,
						Quote = quote,
						ConnectionProvider = connectionProvider
					};

                case FFTFileType.FFTv45Export:
                    return new Exporter_FFTExporter
                    {
                        FilePath = filePath,
                        Delimiter = delimiter,
                        Quote = quote,
                        ConnectionProvider = connectionProvider
                    };

				// Any value without a case lands here, including an integer cast to FFTFileType
				// that names no member. None of the four arguments is assigned to the returned
				// object.
				default:
					return new Exporter_Unknown();
			}
		}
	}
}
