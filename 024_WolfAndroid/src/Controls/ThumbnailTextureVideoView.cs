using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.IO;
using TextureView = Android.Views.TextureView;
using Uri = Android.Net.Uri;
using URL = Java.Net.URL;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// Shows a still frame of a video in a picture over a TextureView and hides the picture once
    /// the first video frame is drawn.
    /// </summary>
    public class ThumbnailTextureVideoView : RelativeLayout, TextureView.ISurfaceTextureListener, MediaPlayer.IOnInfoListener, MediaPlayer.IOnErrorListener
    {
        /// <summary>
        /// The lock is static, so it is shared by every instance, but it only guards checking for
        /// and creating the player.
        /// </summary>
        private static readonly object playerLock = new object();
        public bool Looping { get; set; }
        public FenrevioMediaPlayer Player { get; set; }
        private TextureView texture;
        private Surface textureSurface;

        public ThumbnailTextureVideoView(Context context) : base(context)
        {
            Initialize(context);
        }

        public ThumbnailTextureVideoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public ThumbnailTextureVideoView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        private ImageView thumbnail;

        private void Initialize(Context context)
        {
            // One layout-params object fills the parent for both children; the picture is added
            // second so it draws above the texture.
            var layoutParams = new RelativeLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);
            layoutParams.AddRule(LayoutRules.AlignParentTop);
            layoutParams.AddRule(LayoutRules.AlignParentRight);
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            layoutParams.AddRule(LayoutRules.AlignParentLeft);

            texture = new TextureView(context)
            {
                LayoutParameters = layoutParams,
                SurfaceTextureListener = this
            };
            
            this.AddView(texture);

            thumbnail = new ImageView(context)
            {
                LayoutParameters = layoutParams
            };
            thumbnail.SetScaleType(ImageView.ScaleType.FitXy);
            this.AddView(thumbnail);
        }

        private Uri uri;
        public void SetUri(Uri uri)
        {
            using (var retriever = new MediaMetadataRetriever())
            {
                retriever.SetDataSource(Context, uri);
                // Takes the sync frame nearest to time zero, which decodes fast and stands in
                // until playback begins.
                using (var thumb = retriever.GetFrameAtTime(0, Option.ClosestSync))
                {
                    thumbnail.SetImageBitmap(thumb);
                }
            }

            this.uri = uri;
        }

        private string url;
        public void SetUrl(string url, global::Android.App.Activity activity)
        {
            this.url = url;
            // Reading a remote frame can block on the network, so it runs off the UI thread and
            // only the bitmap is set on the UI thread.
            System.Threading.Tasks.Task.Run(() =>
            {
                using (var retriever = new MediaMetadataRetriever())
                {
                    // An empty header dictionary selects the URL overload of SetDataSource.
                    retriever.SetDataSource(url, new Dictionary<string, string>());
                    var thumb = retriever.GetFrameAtTime(0, Option.ClosestSync);
                    {
                        try
                        {
                            activity.RunOnUiThread(() =>
                            {
                                thumbnail.SetImageBitmap(thumb);
                            });
                        }
                        catch (ObjectDisposedException)
                        {
                            // This may happen when we quit the app or just leave profile
                            // Views being disposed can happen on the UI thread, so in splitting
                            // this task, it is possible that we will hit this reference of a disposed object
                            return;
                        }

                    }
                }
            });
        }

        private void CreateAndPrepareMediaPlayer()
        {
            var justCreated = false;
            lock (playerLock)
            {
                // A surface can become available before a source is set; a player is only made
                // once there is a source, and Start or the next surface event will try again.
                if (url == null && uri == null)
                {
                    // The source to the video may not have been set yet
                    // The initial CreateAndPrepareMediaPlayer could have been queued on the main thread
                    return;
                }
                
                if (this.Player == null)
                {
                    this.Player = new FenrevioMediaPlayer();
                    justCreated = true;
                }
            }

            // Looping and the listeners are set on every call, because PausePlayer clears the
            // listeners.
            this.Player.Looping = Looping;
            this.Player.SetOnInfoListener(this);
            this.Player.SetOnErrorListener(this);
            // Only a new player gets a source and is prepared, since a prepared player cannot take
            // a second source.
            if (justCreated)
            {
                if (url != null)
                {
                    Player.SetDataSource(url);
                }
                else
                {
                    Player.SetDataSource(Context, uri);
                }
                // Preparation is asynchronous, so SafeStart in Start may run before the player is
                // ready.
                Player.PrepareAsync();
            }
        }

        public void ReleasePlayer()
        {
            Player?.CleanAndReset();
            Player = null;
        }

        public void Start()
        {
            CreateAndPrepareMediaPlayer();
            if (textureSurface != null)
            {
                Player?.SetSurface(textureSurface);
            }
            Player?.SafeStart();
        }

        /// <summary>
        /// This will return the video to the first frame
        /// </summary>
        public void StopWithoutDestroyPlayer()
        {
            PausePlayer();
            Player?.SeekTo(0);
        }
        
        /// <summary>
        /// Source:
        /// http://developer.android.com/intl/es/reference/android/media/MediaPlayer.html#setSurface(android.view.Surface)
        /// 
        /// setSurface() may be called at any time before or during playback.
        /// If the surface changes during playback (e.g., if it's destroyed
        /// and then recreated) playback will continue if it is possible to
        /// do so seamlessly, using the new surface; if the surface changes
        /// while playback is temporarily stopped, e.g., in between playing
        /// video clips, the new surface will be used for subsequent video
        /// playback.
        /// </summary>
        public void PausePlayer()
        {
            // Passing null causes the media player to detach from the surface. This in
            // turn should release the decoder and related components [1], allowing us to
            // play video from a different source (e.g., switching to a different profile).
            // 
            // [1] unconfirmed
            Player?.SetSurface(null);
            Player?.SetOnInfoListener(null);
            Player?.SetOnErrorListener(null);
            Player?.Pause();
        }

        public void Stop()
        {
            if (Player == null)
            {
                return;
            }
            // The picture comes back before the player is released so the view is not left blank.
            thumbnail.Visibility = ViewStates.Visible;
            Player.Stop();
            ReleasePlayer();
        }

        public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height)
        {
            // The surface is created only here (Start hands it to a new player as well), so
            // playback cannot show until the texture exists.
            textureSurface = new Surface(texture.SurfaceTexture);
            CreateAndPrepareMediaPlayer();
            this.Player?.SetSurface(textureSurface);
        }

        public bool OnSurfaceTextureDestroyed(SurfaceTexture surface)
        {
            // Returning true lets the platform release the surface texture itself.
            textureSurface?.Release();
            textureSurface = null;
            return true;
        }

        public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
        {
        }

        public void OnSurfaceTextureUpdated(SurfaceTexture surface)
        {
        }

        public bool OnInfo(MediaPlayer mp, [GeneratedEnum] MediaInfo what, int extra)
        {
            // Hide the thumbnail once the first video frame is rendered
            if (what == MediaInfo.VideoRenderingStart)
            {
                thumbnail.Visibility = ViewStates.Invisible;
                return true;
            }

            return false;
        }

        public bool OnError(MediaPlayer mp, [GeneratedEnum] MediaError what, int extra)
        {
            // On any playback error the whole view is hidden rather than left showing the still
            // frame.
            this.Visibility = ViewStates.Invisible;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                textureSurface?.Release();
                textureSurface?.Dispose();
                this.ReleasePlayer();
                texture?.Dispose();
                thumbnail?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
