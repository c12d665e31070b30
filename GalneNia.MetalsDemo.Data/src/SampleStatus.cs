namespace GalneNia.MetalsDemo.Data
{
	/// <summary>
	/// Status codes of the Samples table's Status column. Code 9 has no member (see AddInUtils).
	/// </summary>
	public enum SampleStatus
	{
		Concentration = 1,
		CorrectedIntensity = 2,
		StdizedIntensity = 3,
		IntensityRatio = 4,
		RawIntensity = 5,
		ChannelConc = 6,
		StdizedConc = 7,
		RefIntensity = 8
	}
}
