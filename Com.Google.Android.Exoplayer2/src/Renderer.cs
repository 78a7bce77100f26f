using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

	namespace Com.Google.Android.Exoplayer2 {

		/// <summary>
		///  Renders media read from a <see cref="T:Com.Google.Android.Exoplayer2.Source.ISampleStream" />.
		/// 
		///  <h3>Renderer lifecycle</h3>
		///  <p>Renderers must be enabled before they are used.
		/// 
		///  <p>When a renderer is enabled, it is supplied with one or more <see cref="T:Com.Google.Android.Exoplayer2.Source.ISampleStream" />s
		///  through <see cref="M:Com.Google.Android.Exoplayer2.Renderer.Enable(Com.Google.Android.Exoplayer2.RendererConfiguration,Com.Google.Android.Exoplayer2.Format[],Com.Google.Android.Exoplayer2.Source.ISampleStream,System.Int64,System.Boolean,System.Boolean,System.Int64,System.Int64)">Enable(com.google.android.exoplayer2.RendererConfiguration, com.google.android.exoplayer2.Format[], com.google.android.exoplayer2.source.SampleStream, long, boolean, boolean, long, long)
		///  </see>
		///  . While enabled, the renderer's <see cref="M:Com.Google.Android.Exoplayer2.Renderer.Start" />, <see cref="M:Com.Google.Android.Exoplayer2.Renderer.Render(System.Int64,System.Int64)" />, <see cref="M:Com.Google.Android.Exoplayer2.Renderer.ReplaceStream(Com.Google.Android.Exoplayer2.Format[],Com.Google.Android.Exoplayer2.Source.ISampleStream,System.Int64,System.Int64)" />, <see cref="M:Com.Google.Android.Exoplayer2.Renderer.MaybeThrowStreamError" />, <see cref="M:Com.Google.Android.Exoplayer2.Renderer.SetCurrentStreamFinal" />
		///  and <see cref="M:Com.Google.Android.Exoplayer2.Renderer.Disable" /> methods may be called. Calling <see cref="M:Com.Google.Android.Exoplayer2.Renderer.Enable(Com.Google.Android.Exoplayer2.RendererConfiguration,Com.Google.Android.Exoplayer2.Format[],Com.Google.Android.Exoplayer2.Source.ISampleStream,System.Int64,System.Boolean,System.Boolean,System.Int64,System.Int64)" />
		///  again puts the renderer back into the disabled state.
		/// 
		///  @SuppressWarnings("deprecation") // Implementing and extending deprecated interface.
		/// </summary>
		[global::Android.Runtime.Register ("com/google/android/exoplayer2/Renderer", DoNotGenerateAcw=true)]
		[global::System.Obsolete ("Use the 'Com.Google.Android.Exoplayer2.IRenderer' type. This class will be removed in a future release.")]
		public abstract class Renderer : global::Java.Lang.Object {
			/// <summary>
			/// <para>The first custom message type. Custom renderer messages can be defined as {@code MSG_CUSTOM_BASE + i} where {@code i} is a small non-negative integer.</para>
			/// </summary>
			[Register ("MSG_CUSTOM_BASE")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgCustomBase'. This class will be removed in a future release.")]
			public const int MsgCustomBase = (int) 10000;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be an <see cref="T:Com.Google.Android.Exoplayer2.Audio.AudioAttributes" /> instance that will configure the underlying audio track.</para>
			/// </summary>
			[Register ("MSG_SET_AUDIO_ATTRIBUTES")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetAudioAttributes'. This class will be removed in a future release.")]
			public const int MsgSetAudioAttributes = (int) 3;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be the session identifier that the underlying audio track will be configured to use, as an <see cref="T:Java.Lang.Integer" />.</para>
			/// </summary>
			[Register ("MSG_SET_AUDIO_SESSION_ID")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetAudioSessionId'. This class will be removed in a future release.")]
			public const int MsgSetAudioSessionId = (int) 102;
			/// <summary>
			/// <para>The type of a message that can be passed to a video <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> or secondary <see cref="T:Com.Google.Android.Exoplayer2.Renderer" />, via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be an <see cref="T:Com.Google.Android.Exoplayer2.Video.AuxEffectInfo" /> instance representing an auxiliary audio effect for the underlying audio track.</para>
			/// </summary>
			[Register ("MSG_SET_AUX_EFFECT_INFO")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetAuxEffectInfo'. This class will be removed in a future release.")]
			public const int MsgSetAuxEffectInfo = (int) 5;
			/// <summary>
			/// <para>The type of a message that can be passed to a video renderer via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Com.Google.Android.Exoplayer2.Video.CameraMotionListener" /> instance, or <see langword="null" />.</para>
			/// </summary>
			[Register ("MSG_SET_CAMERA_MOTION_LISTENER")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetCameraMotionListener'. This class will be removed in a future release.")]
			public const int MsgSetCameraMotionListener = (int) 7;
			/// <summary>
			/// <para>The type of a message that can be passed to a video <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be one of the integer scaling modes in <see cref="T:Com.Google.Android.Exoplayer2.Renderer" />.</para>
			/// </summary>
			[Register ("MSG_SET_SCALING_MODE")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetScalingMode'. This class will be removed in a future release.")]
			public const int MsgSetScalingMode = (int) 4;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Java.Lang.Boolean" /> instance that will configure the underlying audio track. If <see langword="true" /> silences will be skipped within the audio stream.</para>
			/// </summary>
			[Register ("MSG_SET_SKIP_SILENCE_ENABLED")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetSkipSilenceEnabled'. This class will be removed in a future release.")]
			public const int MsgSetSkipSilenceEnabled = (int) 101;
			/// <summary>
			/// <para>The type of a message that can be passed to a video <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> or a secondary <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be the target <see cref="T:Android.Views.Surface" />, or <see langword="null" />.</para>
			/// </summary>
			[Register ("MSG_SET_SURFACE")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetSurface'. This class will be removed in a future release.")]
			public const int MsgSetSurface = (int) 1;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Com.Google.Android.Exoplayer2.Video.VideoDecoderOutputBufferRenderer" /> instance, or <see langword="null" />.</para>
			/// </summary>
			[Register ("MSG_SET_VIDEO_DECODER_OUTPUT_BUFFER_RENDERER")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetVideoDecoderOutputBufferRenderer'. This class will be removed in a future release.")]
			public const int MsgSetVideoDecoderOutputBufferRenderer = (int) 8;
			/// <summary>
			/// <para>The type of a message that can be passed to a video renderer via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Com.Google.Android.Exoplayer2.Video.VideoFrameMetadataListener" /> instance, or <see langword="null" />.</para>
			/// </summary>
			[Register ("MSG_SET_VIDEO_FRAME_METADATA_LISTENER")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetVideoFrameMetadataListener'. This class will be removed in a future release.")]
			public const int MsgSetVideoFrameMetadataListener = (int) 6;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> or a secondary <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Java.Lang.Float" /> with 0 being silence and 1 being unity gain.</para>
			/// </summary>
			[Register ("MSG_SET_VOLUME")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetVolume'. This class will be removed in a future release.")]
			public const int MsgSetVolume = (int) 2;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.Renderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be an <see cref="T:Com.Google.Android.Exoplayer2.Audio.AudioTrack.IWakeupListener" /> instance.</para>
			/// </summary>
			[Register ("MSG_SET_WAKEUP_LISTENER")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.MsgSetWakeupListener'. This class will be removed in a future release.")]
			public const int MsgSetWakeupListener = (int) 103;
			/// <summary>
			/// <para>The renderer is disabled. A renderer in this state may hold resources that it requires for rendering (e.g. media decoders),</para>
			/// </summary>
			[Register ("STATE_DISABLED")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.StateDisabled'. This class will be removed in a future release.")]
			public const int StateDisabled = (int) 0;
			/// <summary>
			/// <para>The renderer is enabled but not started. A renderer in this state may render media at the current position (e.g. frames may be rendered to a surface) but the position will not advance.</para>
			/// </summary>
			[Register ("STATE_ENABLED")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.StateEnabled'. This class will be removed in a future release.")]
			public const int StateEnabled = (int) 1;
			/// <summary>
			/// <para>The renderer is started. Calls to <see cref="M:Com.Google.Android.Exoplayer2.Renderer.Render(System.Int64,System.Int64)" /> will cause the media to be rendered.</para>
			/// </summary>
			[Register ("STATE_STARTED")]
			[Obsolete ("Use 'Com.Google.Android.Exoplayer2.IRenderer.StateStarted'. This class will be removed in a future release.")]
			public const int StateStarted = (int) 2;
			/// <summary>
			/// <para>The default video scaling mode.</para>
			/// </summary>
			[Register ("VIDEO_SCALING_MODE_DEFAULT")]
			[Obsolete ("deprecated")]
			public const int VideoScalingModeDefault = (int) 1;
			/// <summary>
			/// This holds the same value, 1, as VideoScalingModeDefault. The default mode and
			/// scale-to-fit are therefore indistinguishable when compared by value.
			/// </summary>
			[Register ("VIDEO_SCALING_MODE_SCALE_TO_FIT")]
			[Obsolete ("deprecated")]
			public const int VideoScalingModeScaleToFit = (int) 1;
			/// <summary>
			/// <para>A scaling mode which scales the output <see cref="T:Com.Google.Android.Exoplayer2.Video.VideoSize" /> to match the output surface dimensions as closely as possible while preserving the same aspect ratio, but with the output <see cref="T:Android.Views.Surface" /> dimensions used as an upper bound on the video dimensions. Output dimensions are scaled down if necessary such that there are no black bars at the top and bottom edges of the picture, or at the left and right edges, but the output video's aspect ratio is preserved.</para>
			/// </summary>
			[Register ("VIDEO_SCALING_MODE_SCALE_TO_FIT_WITH_CROPPING")]
			[Obsolete ("deprecated")]
			public const int VideoScalingModeScaleToFitWithCropping = (int) 2;

			/// <summary>
			/// The internal constructor stops code outside this assembly from deriving from the
			/// class. That leaves it usable only as a holder for the constants, and callers are
			/// pointed at IRenderer instead.
			/// </summary>
			internal Renderer ()
			{
			}
		}

		/// <summary>
		///  Renders media read from a <see cref="T:Com.Google.Android.Exoplayer2.Source.ISampleStream" />.
		/// 
		///  <h3>Renderer lifecycle</h3>
		///  <p>Renderers must be enabled before they are used.
		/// 
		///  <p>When a renderer is enabled, it is supplied with one or more <see cref="T:Com.Google.Android.Exoplayer2.Source.ISampleStream" />s
		///  through <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.Enable(Com.Google.Android.Exoplayer2.RendererConfiguration,Com.Google.Android.Exoplayer2.Format[],Com.Google.Android.Exoplayer2.Source.ISampleStream,System.Int64,System.Boolean,System.Boolean,System.Int64,System.Int64)">Enable(com.google.android.exoplayer2.RendererConfiguration, com.google.android.exoplayer2.Format[], com.google.android.exoplayer2.source.SampleStream, long, boolean, boolean, long, long)
		///  </see>
		///  . While enabled, the renderer's <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.Start" />, <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.Render(System.Int64,System.Int64)" />, <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.ReplaceStream(Com.Google.Android.Exoplayer2.Format[],Com.Google.Android.Exoplayer2.Source.ISampleStream,System.Int64,System.Int64)" />, <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.MaybeThrowStreamError" />, <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.SetCurrentStreamFinal" />
		///  and <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.Disable" /> methods may be called. Calling <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.Enable(Com.Google.Android.Exoplayer2.RendererConfiguration,Com.Google.Android.Exoplayer2.Format[],Com.Google.Android.Exoplayer2.Source.ISampleStream,System.Int64,System.Boolean,System.Boolean,System.Int64,System.Int64)" />
		///  again puts the renderer back into the disabled state.
		/// 
		///  @SuppressWarnings("deprecation") // Implementing and extending deprecated interface.
		/// </summary>
		[global::Android.Runtime.Register ("com/google/android/exoplayer2/Renderer", "", "Com.Google.Android.Exoplayer2.IRendererInvoker")]
		public interface IRenderer : global::Android.Runtime.IJavaObject, global::Com.Google.Android.Exoplayer2.PlayerMessage.ITarget, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
			/// <summary>
			/// Shared JNI member cache for the Java Renderer type. Method IDs looked up through it
			/// are reused across calls instead of being resolved each time. The type string must
			/// stay identical to the one in the interface's Register attribute.
			/// </summary>
			private static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/google/android/exoplayer2/Renderer", typeof (IRenderer), true);

			/// <summary>
			/// <para>The first custom message type. Custom renderer messages can be defined as {@code MSG_CUSTOM_BASE + i} where {@code i} is a small non-negative integer.</para>
			/// </summary>
			[Register ("MSG_CUSTOM_BASE")]
			public const int MsgCustomBase = (int) 10000;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be an <see cref="T:Com.Google.Android.Exoplayer2.Audio.AudioAttributes" /> instance that will configure the underlying audio track.</para>
			/// </summary>
			[Register ("MSG_SET_AUDIO_ATTRIBUTES")]
			public const int MsgSetAudioAttributes = (int) 3;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be the session identifier that the underlying audio track will be configured to use, as an <see cref="T:Java.Lang.Integer" />.</para>
			/// </summary>
			[Register ("MSG_SET_AUDIO_SESSION_ID")]
			public const int MsgSetAudioSessionId = (int) 102;
			/// <summary>
			/// <para>The type of a message that can be passed to a video <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> or secondary <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" />, via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be an <see cref="T:Com.Google.Android.Exoplayer2.Video.AuxEffectInfo" /> instance representing an auxiliary audio effect for the underlying audio track.</para>
			/// </summary>
			[Register ("MSG_SET_AUX_EFFECT_INFO")]
			public const int MsgSetAuxEffectInfo = (int) 5;
			/// <summary>
			/// <para>The type of a message that can be passed to a video renderer via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Com.Google.Android.Exoplayer2.Video.CameraMotionListener" /> instance, or <see langword="null" />.</para>
			/// </summary>
			[Register ("MSG_SET_CAMERA_MOTION_LISTENER")]
			public const int MsgSetCameraMotionListener = (int) 7;
			/// <summary>
			/// <para>The type of a message that can be passed to a video <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be one of the integer scaling modes in <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" />.</para>
			/// </summary>
			[Register ("MSG_SET_SCALING_MODE")]
			public const int MsgSetScalingMode = (int) 4;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Java.Lang.Boolean" /> instance that will configure the underlying audio track. If <see langword="true" /> silences will be skipped within the audio stream.</para>
			/// </summary>
			[Register ("MSG_SET_SKIP_SILENCE_ENABLED")]
			public const int MsgSetSkipSilenceEnabled = (int) 101;
			/// <summary>
			/// <para>The type of a message that can be passed to a video <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> or a secondary <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be the target <see cref="T:Android.Views.Surface" />, or <see langword="null" />.</para>
			/// </summary>
			[Register ("MSG_SET_SURFACE")]
			public const int MsgSetSurface = (int) 1;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Com.Google.Android.Exoplayer2.Video.VideoDecoderOutputBufferRenderer" /> instance, or <see langword="null" />.</para>
			/// </summary>
			[Register ("MSG_SET_VIDEO_DECODER_OUTPUT_BUFFER_RENDERER")]
			public const int MsgSetVideoDecoderOutputBufferRenderer = (int) 8;
			/// <summary>
			/// <para>The type of a message that can be passed to a video renderer via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Com.Google.Android.Exoplayer2.Video.VideoFrameMetadataListener" /> instance, or <see langword="null" />.</para>
			/// </summary>
			[Register ("MSG_SET_VIDEO_FRAME_METADATA_LISTENER")]
			public const int MsgSetVideoFrameMetadataListener = (int) 6;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> or a secondary <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be a <see cref="T:Java.Lang.Float" /> with 0 being silence and 1 being unity gain.</para>
			/// </summary>
			[Register ("MSG_SET_VOLUME")]
			public const int MsgSetVolume = (int) 2;
			/// <summary>
			/// <para>The type of a message that can be passed to an audio <see cref="T:Com.Google.Android.Exoplayer2.IRenderer" /> via <see cref="M:Com.Google.Android.Exoplayer2.IPlayer.CreateMessage(Com.Google.Android.Exoplayer2.PlayerMessage.ITarget)" />. The message payload should be an <see cref="T:Com.Google.Android.Exoplayer2.Audio.AudioTrack.IWakeupListener" /> instance.</para>
			/// </summary>
			[Register ("MSG_SET_WAKEUP_LISTENER")]
			public const int MsgSetWakeupListener = (int) 103;
			/// <summary>
			/// <para>The renderer is disabled. A renderer in this state may hold resources that it requires for rendering (e.g. media decoders),</para>
			/// </summary>
			[Register ("STATE_DISABLED")]
			public const int StateDisabled = (int) 0;
			/// <summary>
			/// <para>The renderer is enabled but not started. A renderer in this state may render media at the current position (e.g. frames may be rendered to a surface) but the position will not advance.</para>
			/// </summary>
			[Register ("STATE_ENABLED")]
			public const int StateEnabled = (int) 1;
			/// <summary>
			/// <para>The renderer is started. Calls to <see cref="M:Com.Google.Android.Exoplayer2.IRenderer.Render(System.Int64,System.Int64)" /> will cause the media to be rendered.</para>
			/// </summary>
			[Register ("STATE_STARTED")]
			public const int StateStarted = (int) 2;
			/// <summary>
			/// <para>The default video scaling mode.</para>
			/// </summary>
			[Register ("VIDEO_SCALING_MODE_DEFAULT")]
			[Obsolete ("deprecated")]
			public const int VideoScalingModeDefault = (int) 1;
			/// <summary>
			/// This equals VideoScalingModeDefault (both are 1). A switch on scaling mode cannot
			/// use both constants as separate case labels.
			/// </summary>
			[Register ("VIDEO_SCALING_MODE_SCALE_TO_FIT")]
			[Obsolete ("deprecated")]
			public const int VideoScalingModeScaleToFit = (int) 1;
			/// <summary>
			/// <para>A scaling mode which scales the output <see cref="T:Com.Google.Android.Exoplayer2.Video.VideoSize" /> to match the output surface dimensions as closely as possible while preserving the same aspect ratio, but with the output <see cref="T:Android.Views.Surface" /> dimensions used as an upper bound on the video dimensions. Output dimensions are scaled down if necessary such that there are no black bars at the top and bottom edges of the picture, or at the left and right edges, but the output video's aspect ratio is preserved.</para>
			/// </summary>
			[Register ("VIDEO_SCALING_MODE_SCALE_TO_FIT_WITH_CROPPING")]
			[Obsolete ("deprecated")]
			public const int VideoScalingModeScaleToFitWithCropping = (int) 2;

			/// <java-name>
			/// getTrackType
			/// </java-name>
			Com.Google.Android.Exoplayer2.TrackType TrackType {
				[Register ("getTrackType", "()I", "GetGetTrackTypeHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// getCapabilities
			/// </java-name>
			Com.Google.Android.Exoplayer2.IRendererCapabilities Capabilities {
				// The getter returns the Java RendererCapabilities object, which is wrapped as
				// IRendererCapabilities on the managed side.
				[Register ("getCapabilities", "()Lcom/google/android/exoplayer2/RendererCapabilities;", "GetGetCapabilitiesHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// getMediaClock
			/// </java-name>
			Com.Google.Android.Exoplayer2.Util.IMediaClock MediaClock {
				// The signature returns a reference type, and the property is not marked nullable.
				// Whether the Java side can return null is not stated by this binding.
				[Register ("getMediaClock", "()Lcom/google/android/exoplayer2/util/MediaClock;", "GetGetMediaClockHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// getReadingPositionUs
			/// </java-name>
			long ReadingPositionUs {
				// The J return type is a 64-bit long, and the name marks the value as
				// microseconds. Treating it as milliseconds would be off by a factor of 1000.
				[Register ("getReadingPositionUs", "()J", "GetGetReadingPositionUsHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// getState
			/// </java-name>
			Com.Google.Android.Exoplayer2.PlaybackState State {
				[Register ("getState", "()I", "GetGetStateHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// isCurrentStreamFinal
			/// </java-name>
			bool IsCurrentStreamFinal {
				// ()Z maps a Java boolean to bool.
				[Register ("isCurrentStreamFinal", "()Z", "GetIsCurrentStreamFinalHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// isEnded
			/// </java-name>
			bool IsEnded {
				// ()Z maps a Java boolean to bool.
				[Register ("isEnded", "()Z", "GetIsEndedHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// isReady
			/// </java-name>
			bool IsReady {
				// ()Z maps a Java boolean to bool.
				[Register ("isReady", "()Z", "GetIsReadyHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// getName
			/// </java-name>
			string? Name {
				// The property is declared nullable, so callers must handle a null name coming
				// from the Java side.
				[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// getStream
			/// </java-name>
			Com.Google.Android.Exoplayer2.Source.ISampleStream? Stream {
				// The property is declared nullable. A renderer may report no current sample
				// stream, so callers must check for null before reading from it.
				[Register ("getStream", "()Lcom/google/android/exoplayer2/source/SampleStream;", "GetGetStreamHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// hasReadStreamToEnd
			/// </java-name>
			bool HasReadStreamToEnd {
				// ()Z maps a Java boolean to bool. The name separates this read-position condition
				// from IsEnded, which is a separate query.
				[Register ("hasReadStreamToEnd", "()Z", "GetHasReadStreamToEndHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")] get;
			}

			/// <java-name>
			/// disable
			/// </java-name>
			[Register ("disable", "()V", "GetDisableHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void Disable ();

			/// <java-name>
			/// enable
			/// </java-name>
			[Register ("enable", "(Lcom/google/android/exoplayer2/RendererConfiguration;[Lcom/google/android/exoplayer2/Format;Lcom/google/android/exoplayer2/source/SampleStream;JZZJJ)V", "GetEnable_Lcom_google_android_exoplayer2_RendererConfiguration_arrayLcom_google_android_exoplayer2_Format_Lcom_google_android_exoplayer2_source_SampleStream_JZZJJHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void Enable (Com.Google.Android.Exoplayer2.RendererConfiguration p0, Com.Google.Android.Exoplayer2.Format[] p1, Com.Google.Android.Exoplayer2.Source.ISampleStream p2, long p3, bool p4, bool p5, long p6, long p7);

			/// <java-name>
			/// maybeThrowStreamError
			/// </java-name>
			[Register ("maybeThrowStreamError", "()V", "GetMaybeThrowStreamErrorHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void MaybeThrowStreamError ();

			/// <java-name>
			/// render
			/// </java-name>
			[Register ("render", "(JJ)V", "GetRender_JJHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void Render (long p0, long p1);

			/// <java-name>
			/// replaceStream
			/// </java-name>
			[Register ("replaceStream", "([Lcom/google/android/exoplayer2/Format;Lcom/google/android/exoplayer2/source/SampleStream;JJ)V", "GetReplaceStream_arrayLcom_google_android_exoplayer2_Format_Lcom_google_android_exoplayer2_source_SampleStream_JJHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void ReplaceStream (Com.Google.Android.Exoplayer2.Format[] p0, Com.Google.Android.Exoplayer2.Source.ISampleStream p1, long p2, long p3);

			/// <java-name>
			/// reset
			/// </java-name>
			[Register ("reset", "()V", "GetResetHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void Reset ();

			/// <java-name>
			/// resetPosition
			/// </java-name>
			[Register ("resetPosition", "(J)V", "GetResetPosition_JHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void ResetPosition (long p0);

			/// <java-name>
			/// setCurrentStreamFinal
			/// </java-name>
			[Register ("setCurrentStreamFinal", "()V", "GetSetCurrentStreamFinalHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void SetCurrentStreamFinal ();

			/// <java-name>
			/// setIndex
			/// </java-name>
			[Register ("setIndex", "(I)V", "GetSetIndex_IHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void SetIndex (int p0);

			/// <summary>
			/// Holds the marshalling delegate once it is created, so every registration of
			/// setPlaybackSpeed reuses one instance. Keeping it in a static field also stops the
			/// garbage collector from collecting a delegate that native code still points to.
			/// </summary>
			private static global::System.Delegate? cb_setPlaybackSpeed_FF;

			/// <summary>
			/// Named in the Register attribute of SetPlaybackSpeed, so the runtime looks this
			/// method up by that exact string. Renaming it without updating the attribute string
			/// breaks native method registration.
			/// </summary>
			private static global::System.Delegate GetSetPlaybackSpeed_FFHandler ()
			{
				// Creation is lazy and has no lock. Two threads racing here can each build a
				// delegate, and either one ends up stored. Both wrap the same static method, so
				// the result behaves the same whichever is kept.
				if (cb_setPlaybackSpeed_FF == null)
					cb_setPlaybackSpeed_FF = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PPFF_V (n_SetPlaybackSpeed_FF));
				// Never null at this point, because the branch above fills the field on first use.
				return cb_setPlaybackSpeed_FF;
			}

			/// <summary>
			/// Called from Java through JNI when a Java-side caller invokes setPlaybackSpeed on an
			/// object backed by a managed implementation. It resolves the managed peer and forwards
			/// both speeds unchanged, so the managed override sees the same values the Java caller
			/// passed.
			/// </summary>
			private static void n_SetPlaybackSpeed_FF (IntPtr jnienv, IntPtr native__this, float currentPlaybackSpeed, float targetPlaybackSpeed)
			{
				// DoNotTransfer leaves the JNI reference owned by the caller. This wrapper only
				// borrows native__this for the length of the call and must not release it.
				var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.IRenderer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				// The null-forgiving operator assumes a managed peer always exists for a handle
				// that reached this callback. If GetObject returned null, the call would throw
				// NullReferenceException here rather than report a clearer error.
				__this!.SetPlaybackSpeed (currentPlaybackSpeed, targetPlaybackSpeed);
			}

			/// <java-name>
			/// setPlaybackSpeed
			/// </java-name>
			[Register ("setPlaybackSpeed", "(FF)V", "GetSetPlaybackSpeed_FFHandler:Com.Google.Android.Exoplayer2.IRenderer, fenreVio.ExoPlayer")]
			unsafe void SetPlaybackSpeed (float currentPlaybackSpeed, float targetPlaybackSpeed)
			{
				// The id is the Java method name plus its JNI signature. (FF)V means two floats
				// in, void out. It must match the Java declaration exactly, or the method lookup
				// fails at call time.
				const string __id = "setPlaybackSpeed.(FF)V";
				// stackalloc keeps the argument block off the managed heap. The count of 2 must
				// equal the number of parameters in the signature above.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				// The argument order must follow the Java parameter order: the current speed goes
				// first, then the target speed.
				__args [0] = new global::Java.Interop.JniArgumentValue (currentPlaybackSpeed);
				// The second slot carries the target speed. Swapping it with the first slot would
				// silently exchange the two values on the Java side.
				__args [1] = new global::Java.Interop.JniArgumentValue (targetPlaybackSpeed);
				// This is a virtual dispatch, so a Java subclass override of setPlaybackSpeed
				// runs, not only the base implementation. The call goes through _members, which is
				// bound to the Java Renderer type.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}

			/// <java-name>
			/// start
			/// </java-name>
			[Register ("start", "()V", "GetStartHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void Start ();

			/// <java-name>
			/// stop
			/// </java-name>
			[Register ("stop", "()V", "GetStopHandler:Com.Google.Android.Exoplayer2.IRendererInvoker, fenreVio.ExoPlayer")]
			void Stop ();

		}
	}
