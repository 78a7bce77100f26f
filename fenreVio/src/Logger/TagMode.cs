namespace fenreVio.Logger
{
	/// <summary>
	/// Which tags <see cref="Log"/> lets through to the logger.
	/// </summary>
	public enum TagMode
	{
		/// <summary>No filtering: every tag is logged.</summary>
		None,
		/// <summary>Only the tags added with <see cref="Log.AddTag"/> are logged.</summary>
		AddedTagsOnly
	}
}
