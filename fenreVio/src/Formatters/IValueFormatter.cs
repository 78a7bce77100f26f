namespace fenreVio.Formatters
{
	/// <summary>
	/// Turns a stat value into its display text.
	/// </summary>
	public interface IValueFormatter
	{
		string Format(double value, int decimalDigits = 0);

		/// <summary>
		/// The text shown when there is no value.
		/// </summary>
		string BlankValue { get; }
	}
}
