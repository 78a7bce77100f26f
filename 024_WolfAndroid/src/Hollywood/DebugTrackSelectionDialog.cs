using System.Linq;
using Android.App;
using Com.Google.Android.Exoplayer2.Trackselection;
using fenreVio.Video.Android;

namespace Wolf.Android.Hollywood
{
	/// <summary>
	/// The debug overlay's track picker: lists one renderer's tracks and, on a pick, has the track
	/// selector play that track only (a selection override for the renderer).
	/// </summary>
	public class DebugTrackSelectionDialog
	{
		private readonly DefaultTrackSelector trackSelector;

		// A single pick is a fixed track, so the player's adaptive selection factory is not needed here.
		public DebugTrackSelectionDialog(DefaultTrackSelector trackSelector, IAdaptiveTrackSelectionFactory trackSelectionFactory)
		{
			this.trackSelector = trackSelector;
		}

		public void ShowSelectionDialog(Activity activity, string title, MappingTrackSelector.MappedTrackInfo trackInfo, int rendererIndex)
		{
			if (activity == null || trackInfo == null || rendererIndex >= trackInfo.RendererCount) return;

			var groups = trackInfo.GetTrackGroups(rendererIndex);
			if (groups == null || groups.IsEmpty) return;

			var tracks = Enumerable.Range(0, groups.Length)
				.SelectMany(g => Enumerable.Range(0, groups.Get(g).Length).Select(t => (group: g, track: t)))
				.ToArray();
			var items = tracks.Select(p => ExoPlayerLogUtil.GetFormatStr(groups.Get(p.group).GetFormat(p.track)).Trim()).ToArray();

			new AlertDialog.Builder(activity)
				.SetTitle(title)
				.SetItems(items, (sender, e) =>
				{
					var picked = tracks[e.Which];
					trackSelector.SetParameters(trackSelector.BuildUponParameters()
						.SetSelectionOverride(rendererIndex, groups, new DefaultTrackSelector.SelectionOverride(picked.group, new[] { picked.track })));
				})
				.Show();
		}
	}
}
