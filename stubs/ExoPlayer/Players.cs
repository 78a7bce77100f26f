// Stand-in for the ExoPlayer (2.12+) classes the app's player glue (part 009) builds on: load control,
// allocator, renderers factory, text renderer, track selection. Compiled into 007 with the rest of the
// ExoPlayer binding types. No JVM: nothing is loaded, decoded or rendered; a Java call returns the type's
// default. Builders and selectors keep their settings on the managed side.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Upstream;

namespace Com.Google.Android.Exoplayer2
{
	public enum PlayWhenReadyChangeReason
	{
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.PLAY_WHEN_READY_CHANGE_REASON_USER_REQUEST")]
		UserRequest = 1,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.PLAY_WHEN_READY_CHANGE_REASON_AUDIO_FOCUS_LOSS")]
		AudioFocusLoss = 2,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.PLAY_WHEN_READY_CHANGE_REASON_AUDIO_BECOMING_NOISY")]
		AudioBecomingNoisy = 3,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.PLAY_WHEN_READY_CHANGE_REASON_REMOTE")]
		Remote = 4,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.PLAY_WHEN_READY_CHANGE_REASON_END_OF_MEDIA_ITEM")]
		EndOfMediaItem = 5,
	}

	/// <summary>Decides when the player buffers, over the allocator it was built with.</summary>
	[Register ("com/google/android/exoplayer2/DefaultLoadControl", DoNotGenerateAcw = true)]
	public partial class DefaultLoadControl : Java.Lang.Object, ILoadControl
	{
		readonly IAllocator allocator;

		/// <summary>
		/// The allocator stays null here, so Allocator returns null; ExoPlayer's parameterless
		/// DefaultLoadControl creates its own DefaultAllocator instead.
		/// </summary>
		public DefaultLoadControl () { }

		protected DefaultLoadControl (IAllocator allocator)
		{
			this.allocator = allocator;
		}

		protected DefaultLoadControl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public IAllocator Allocator => allocator;
		public virtual long BackBufferDurationUs => 0;
		public virtual void OnPrepared () { }
		public virtual void OnReleased () { }
		public virtual void OnStopped () { }
		public virtual void OnTracksSelected (IRenderer [] p0, TrackGroupArray p1, IExoTrackSelection [] p2) { }
		public virtual bool RetainBackBufferFromKeyframe () => false;
		/// <summary>
		/// Always false in this stub, unlike ExoPlayer, which keeps loading while the buffered
		/// duration is below its buffer thresholds.
		/// </summary>
		public virtual bool ShouldContinueLoading (long p0, long p1, float p2) => false;
		/// <summary>
		/// Always false in this stub, whereas ExoPlayer returns true once enough media is buffered
		/// to start or resume playback.
		/// </summary>
		public virtual bool ShouldStartPlayback (long p0, float p1, bool p2, long p3) => false;

		[Register ("com/google/android/exoplayer2/DefaultLoadControl$Builder", DoNotGenerateAcw = true)]
		public partial class Builder : Java.Lang.Object
		{
			DefaultAllocator allocator;

			public Builder () { }

			public Builder SetAllocator (DefaultAllocator allocator)
			{
				this.allocator = allocator;
				return this;
			}

			/// <summary>
			/// All four durations are ignored in this stub; ExoPlayer's builder stores them and
			/// throws when they are inconsistent, for example a minimum buffer below the playback
			/// buffer.
			/// </summary>
			public Builder SetBufferDurationsMs (int minBufferMs, int maxBufferMs, int bufferForPlaybackMs, int bufferForPlaybackAfterRebufferMs) => this;

			/// <summary>
			/// Without SetAllocator this passes a null allocator, while ExoPlayer's builder falls
			/// back to a new DefaultAllocator.
			/// </summary>
			public DefaultLoadControl Build () => new DefaultLoadControl (allocator);
		}
	}

	/// <summary>Builds the renderers of a player; subclasses may replace the text renderers.</summary>
	[Register ("com/google/android/exoplayer2/DefaultRenderersFactory", DoNotGenerateAcw = true)]
	public partial class DefaultRenderersFactory : Java.Lang.Object
	{
		public DefaultRenderersFactory (global::Android.Content.Context context) { }

		protected DefaultRenderersFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		/// <summary>
		/// The empty body adds no renderer to the list, unlike ExoPlayer, which adds a TextRenderer
		/// bound to the output and looper.
		/// </summary>
		protected virtual void BuildTextRenderers (global::Android.Content.Context context, Text.ITextOutput output, global::Android.OS.Looper outputLooper, int extensionRendererMode, IList<IRenderer> @out) { }
	}

	[Register ("com/google/android/exoplayer2/BaseRenderer", DoNotGenerateAcw = true)]
	public abstract partial class BaseRenderer : Java.Lang.Object, IRenderer
	{
		protected BaseRenderer () { }

		protected BaseRenderer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual TrackType TrackType => default;
		public virtual IRendererCapabilities Capabilities => null;
		public virtual Util.IMediaClock MediaClock => null;
		public virtual long ReadingPositionUs => 0;
		public virtual PlaybackState State => default;
		public virtual bool IsCurrentStreamFinal => false;
		public virtual bool IsEnded => false;
		public virtual bool IsReady => false;
		public virtual string Name => null;
		public virtual ISampleStream Stream => null;
		public virtual bool HasReadStreamToEnd => false;
		public virtual void Disable () { }
		public virtual void Enable (RendererConfiguration p0, Format [] p1, ISampleStream p2, long p3, bool p4, bool p5, long p6, long p7) { }
		public virtual void MaybeThrowStreamError () { }
		public virtual void Render (long p0, long p1) { }
		public virtual void ReplaceStream (Format [] p0, ISampleStream p1, long p2, long p3) { }
		public virtual void Reset () { }
		public virtual void ResetPosition (long p0) { }
		public virtual void SetCurrentStreamFinal () { }
		public virtual void SetIndex (int p0) { }
		public virtual void Start () { }
		public virtual void Stop () { }
	}
}

namespace Com.Google.Android.Exoplayer2.Text
{
	[Register ("com/google/android/exoplayer2/text/TextRenderer", DoNotGenerateAcw = true)]
	public partial class TextRenderer : BaseRenderer
	{
		public TextRenderer (ITextOutput output, global::Android.OS.Looper outputLooper) { }
	}
}

namespace Com.Google.Android.Exoplayer2.Upstream
{
	[Register ("com/google/android/exoplayer2/upstream/DefaultAllocator", DoNotGenerateAcw = true)]
	public sealed partial class DefaultAllocator : Java.Lang.Object, IAllocator
	{
		readonly int individualAllocationSize;

		public DefaultAllocator (bool trimOnReset, int individualAllocationSize)
		{
			this.individualAllocationSize = individualAllocationSize;
		}

		public int IndividualAllocationLength => individualAllocationSize;
		public int TotalBytesAllocated => 0;
		/// <summary>
		/// Returns null in this stub, whereas ExoPlayer hands out an Allocation of the individual
		/// allocation length.
		/// </summary>
		public Allocation Allocate () => null;
		public void Release (Allocation p0) { }
		public void Release (Allocation [] p0) { }
		public void Trim () { }
	}
}

namespace Com.Google.Android.Exoplayer2.Util
{
	[Register ("com/google/android/exoplayer2/util/PriorityTaskManager", DoNotGenerateAcw = true)]
	public sealed partial class PriorityTaskManager : Java.Lang.Object
	{
		public PriorityTaskManager () { }
	}

	[Register ("com/google/android/exoplayer2/util/MimeTypes", DoNotGenerateAcw = true)]
	public sealed partial class MimeTypes : Java.Lang.Object
	{
		MimeTypes () { }

		/// <summary>Whether the MIME type's top-level type is video.</summary>
		public static bool IsVideo (string mimeType) => mimeType != null && mimeType.StartsWith ("video/", StringComparison.Ordinal);

		/// <summary>Whether the MIME type's top-level type is audio.</summary>
		public static bool IsAudio (string mimeType) => mimeType != null && mimeType.StartsWith ("audio/", StringComparison.Ordinal);

		/// <summary>The track type (a C.TrackType* value) that the MIME type's top-level type carries.</summary>
		public static int GetTrackType (string mimeType) => (int) (IsVideo (mimeType) ? TrackType.Video : IsAudio (mimeType) ? TrackType.Audio
			: IsText (mimeType) ? TrackType.Text : TrackType.Unknown);

		/// <summary>Whether the MIME type is a text type: text/* or one of the caption and subtitle application types.</summary>
		public static bool IsText (string mimeType) => mimeType != null && (mimeType.StartsWith ("text/", StringComparison.Ordinal)
			|| Array.IndexOf (new [] { "application/cea-608", "application/cea-708", "application/x-mp4-cea-608", "application/x-subrip",
				"application/ttml+xml", "application/x-quicktime-tx3g", "application/x-mp4-vtt", "application/x-rawcc", "application/vobsub",
				"application/pgs", "application/dvbsubs" }, mimeType) >= 0);
	}
}

namespace Com.Google.Android.Exoplayer2.Trackselection
{
	[Register ("com/google/android/exoplayer2/trackselection/AdaptiveTrackSelection", DoNotGenerateAcw = true)]
	public partial class AdaptiveTrackSelection : Java.Lang.Object
	{
		protected AdaptiveTrackSelection (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		[Register ("com/google/android/exoplayer2/trackselection/AdaptiveTrackSelection$Factory", DoNotGenerateAcw = true)]
		public partial class Factory : Java.Lang.Object, IExoTrackSelectionFactory
		{
			public Factory (int minDurationForQualityIncreaseMs, int maxDurationForQualityDecreaseMs, int minDurationToRetainAfterDiscardMs, float bandwidthFraction) { }

			/// <summary>
			/// Returns null in this stub; ExoPlayer returns one selection per definition, with null
			/// entries for null definitions.
			/// </summary>
			public IExoTrackSelection [] CreateTrackSelections (ExoTrackSelectionDefinition [] p0, IBandwidthMeter p1, MediaSourceMediaPeriodId p2, Timeline p3) => null;
		}
	}

	[Register ("com/google/android/exoplayer2/trackselection/MappingTrackSelector", DoNotGenerateAcw = true)]
	public abstract partial class MappingTrackSelector : TrackSelector
	{
		protected MappingTrackSelector () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }

		/// <summary>The tracks mapped to the player's renderers; none until a player has prepared media.</summary>
		public MappedTrackInfo CurrentMappedTrackInfo => null;

		[Register ("com/google/android/exoplayer2/trackselection/MappingTrackSelector$MappedTrackInfo", DoNotGenerateAcw = true)]
		public sealed partial class MappedTrackInfo : Java.Lang.Object
		{
			internal MappedTrackInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

			public int RendererCount => 0;
			public TrackType GetRendererType (int rendererIndex) => default;
			public TrackGroupArray GetTrackGroups (int rendererIndex) => null;
		}
	}

	/// <summary>Selects tracks by its parameters; the parameters are kept here and replaced whole.</summary>
	[Register ("com/google/android/exoplayer2/trackselection/DefaultTrackSelector", DoNotGenerateAcw = true)]
	public partial class DefaultTrackSelector : MappingTrackSelector
	{
		Parameters parameters = new Parameters (false, new Dictionary<int, KeyValuePair<TrackGroupArray, SelectionOverride>> ());

		public DefaultTrackSelector () { }

		public Parameters GetParameters () => parameters;

		public void SetParameters (Parameters parameters)
		{
			this.parameters = parameters ?? throw new ArgumentNullException (nameof (parameters));
		}

		public void SetParameters (ParametersBuilder parametersBuilder) => SetParameters (parametersBuilder.Build ());

		public ParametersBuilder BuildUponParameters () => new ParametersBuilder (parameters);

		[Register ("com/google/android/exoplayer2/trackselection/DefaultTrackSelector$SelectionOverride", DoNotGenerateAcw = true)]
		public sealed partial class SelectionOverride : Java.Lang.Object
		{
			public SelectionOverride (int groupIndex, int [] tracks)
			{
				GroupIndex = groupIndex;
				Tracks = tracks;
			}

			public int GroupIndex { get; }
			public int [] Tracks { get; }
		}

		[Register ("com/google/android/exoplayer2/trackselection/DefaultTrackSelector$Parameters", DoNotGenerateAcw = true)]
		public sealed partial class Parameters : Java.Lang.Object
		{
			internal readonly Dictionary<int, KeyValuePair<TrackGroupArray, SelectionOverride>> SelectionOverrides;

			internal Parameters (bool forceLowestBitrate, Dictionary<int, KeyValuePair<TrackGroupArray, SelectionOverride>> selectionOverrides)
			{
				ForceLowestBitrate = forceLowestBitrate;
				SelectionOverrides = selectionOverrides;
			}

			/// <summary>
			/// ExoPlayer's Parameters field is final. Here it can be set, and since GetParameters
			/// returns the held instance, setting it changes the selector's parameters in place.
			/// </summary>
			public bool ForceLowestBitrate { get; set; }
		}

		[Register ("com/google/android/exoplayer2/trackselection/DefaultTrackSelector$ParametersBuilder", DoNotGenerateAcw = true)]
		public sealed partial class ParametersBuilder : Java.Lang.Object
		{
			readonly bool forceLowestBitrate;
			readonly Dictionary<int, KeyValuePair<TrackGroupArray, SelectionOverride>> selectionOverrides;

			internal ParametersBuilder (Parameters initialValues)
			{
				forceLowestBitrate = initialValues.ForceLowestBitrate;
				selectionOverrides = new Dictionary<int, KeyValuePair<TrackGroupArray, SelectionOverride>> (initialValues.SelectionOverrides);
			}

			/// <summary>Overrides the selection of the renderer's tracks from these groups.</summary>
			public ParametersBuilder SetSelectionOverride (int rendererIndex, TrackGroupArray groups, SelectionOverride @override)
			{
				// Only one groups–override pair is kept per renderer here, so a second call with
				// other groups replaces the first. ExoPlayer keeps a map from groups to override
				// for each renderer.
				selectionOverrides [rendererIndex] = new KeyValuePair<TrackGroupArray, SelectionOverride> (groups, @override);
				return this;
			}

			public Parameters Build () => new Parameters (forceLowestBitrate, new Dictionary<int, KeyValuePair<TrackGroupArray, SelectionOverride>> (selectionOverrides));
		}
	}
}

namespace fenreVio.ExoPlayer.Extensions
{
	/// <summary>
	/// A load control that trickles buffering (the app's ExoPlayer extension, bound into the ExoPlayer
	/// binding); built like <see cref="DefaultLoadControl"/>.
	/// </summary>
	[Register ("com/fenrevio/exoplayer/extensions/DripLoadControl", DoNotGenerateAcw = true)]
	public partial class DripLoadControl : DefaultLoadControl
	{
		DripLoadControl (IAllocator allocator) : base (allocator) { }

		[Register ("com/fenrevio/exoplayer/extensions/DripLoadControl$Builder", DoNotGenerateAcw = true)]
		public new partial class Builder : Java.Lang.Object
		{
			DefaultAllocator allocator;

			public Builder () { }

			public Builder SetAllocator (DefaultAllocator allocator)
			{
				this.allocator = allocator;
				return this;
			}

			public Builder SetBufferDurationsMs (int minBufferMs, int maxBufferMs, int bufferForPlaybackMs, int bufferForPlaybackAfterRebufferMs) => this;

			public Builder SetPrioritizeTimeOverSizeThresholds (bool prioritizeTimeOverSizeThresholds) => this;

			public DripLoadControl CreateDripLoadControl () => new DripLoadControl (allocator);
		}
	}
}
