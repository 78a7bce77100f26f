namespace fenreVio.Logger
{
	/// <summary>
	/// How <see cref="Log"/> treats tags; its name also stands in the log layouts for a line
	/// without a tag.
	/// </summary>
	public enum TagMode
	{
		/// <summary>No filtering: every tag is logged.</summary>
		None
	}
}
