namespace fenreVio.Mathematics
{
	/// <summary>
	/// A running average of samples.
	/// </summary>
	public class Average
	{
		private double sum;

		public int NumberOfSamplings { get; private set; }

		/// <summary>
		/// The mean of the samples added since the last reset; 0 before any.
		/// </summary>
		public double CurrentAverage => NumberOfSamplings == 0 ? 0 : sum / NumberOfSamplings;

		public void AddSample(double sample)
		{
			sum += sample;
			NumberOfSamplings++;
		}

		public void Reset()
		{
			sum = 0;
			NumberOfSamplings = 0;
		}
	}
}
