/*
 * Holds an immutable progress snapshot for event handlers: total and completed record counts, plus
 * a derived percentage.
 */
using System;

namespace PriraVik.Data.FileHandling
{
	public class ProgressEventArguments : EventArgs
	{
		public ProgressEventArguments(long RecordCount, long RecordsCompleted)
		{
			recordCount = RecordCount;
			recordsCompleted = RecordsCompleted;
		} //End of Constructor: ProgressEventArguments

		long recordCount;
		long recordsCompleted;

		public long RecordCount
		{
			get { return recordCount; }
		}

		public long RecordsCompleted
		{
			get { return recordsCompleted; }
		}

		public int PercentComplete
		{
			// A zero total is divided as 1 instead; 25 of 200 gives 12.5, which Convert.ToInt32
			// rounds to even, 12.
			get { return Convert.ToInt32((Convert.ToDouble(recordsCompleted)/Convert.ToDouble(recordCount == 0 ? 1 : recordCount))*100); }
		}
	} //End of Class: ProgressEventArguments
} //End of Namespace: PriraVik.Data.FileHandling
