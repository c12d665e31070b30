// Stand-in for the client program's framework (the Welbeto libraries): exceptions, the connection
// description, provider types and the numeric helpers, with only the members the add-in calls.
using System;
using System.Globalization;

namespace Welbeto.WelbetoExceptions
{
	public class BSTierException : Exception
	{
		public BSTierException(string message) : base(message) {}

		public BSTierException(string message, Exception inner) : base(message, inner) {}
	}
}

namespace Welbeto.TPDataTier
{
	public class DataTierException : Exception
	{
		public DataTierException(string message) : base(message) {}

		public DataTierException(string message, Exception inner) : base(message, inner) {}
	}

	public class DataTierConcurrencyException : DataTierException
	{
		public DataTierConcurrencyException(string message, Exception inner) : base(message, inner) {}
	}
}

namespace Welbeto.TPDBConnection
{
	/// <summary>
	/// The database a session opens: its connection string.
	/// </summary>
	public class DBConnection
	{
		private string mConnectionString;

		public DBConnection(string connectionString)
		{
			mConnectionString = connectionString;
		}

		public string ConnectionString
		{
			get { return mConnectionString; }
		}
	}
}

namespace Welbeto.DatabaseTypes
{
	public enum ProviderType
	{
		SqlClient
	}
}

namespace Welbeto.Utility
{
	public class Utils
	{
		/// <summary>
		/// The value rounded to that many decimals, as invariant text.
		/// </summary>
		public static string FormatDouble(double value, int decimals)
		{
			return Math.Round(value, decimals).ToString(CultureInfo.InvariantCulture);
		}
	}
}

namespace Welbeto.UtilsCalc
{
	/// <summary>
	/// Sample standard deviation and relative standard deviation (percent of the mean).
	/// </summary>
	public class StatsCalc
	{
		private double mStdDev;
		private double mRSD;

		public void SetData(double[] values, int count)
		{
			double sum = 0.0;
			for (int i = 0; i < count; i++)
				sum += values[i];
			double mean = sum / count;

			double squares = 0.0;
			for (int i = 0; i < count; i++)
				squares += (values[i] - mean) * (values[i] - mean);
			mStdDev = Math.Sqrt(squares / (count - 1));
			mRSD = 100.0 * mStdDev / mean;
		}

		public double StdDev
		{
			get { return mStdDev; }
		}

		public double RSD
		{
			get { return mRSD; }
		}
	}
}
