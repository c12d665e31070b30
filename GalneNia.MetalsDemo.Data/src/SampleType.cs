namespace GalneNia.MetalsDemo.Data
{
	/// <summary>
	/// Codes of the Samples table's SampleType column.
	/// </summary>
	public enum SampleType
	{
		stSingle,
		stAverage,
		stStdDeviation,
		stRSD
	}
}
