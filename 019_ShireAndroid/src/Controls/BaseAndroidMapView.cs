/*
 * Abstract RelativeLayout base for map controls that exposes an IMap and the lifecycle hooks a
 * host screen forwards to it. Every Context-taking constructor calls the abstract Init after the
 * base view is built, so subclasses build their content there. In C#, a subclass's field
 * initializers have already run by that point, but its constructor body has not. OnDestroy
 * disposes the Map when it implements IDisposable.
 */
namespace Shire.Android.Controls
{
    using System;
    using AlertDialog = global::Android.App.AlertDialog;
    using Bundle = global::Android.OS.Bundle;
    using RelativeLayout = global::Android.Widget.RelativeLayout;
    using Context = global::Android.Content.Context;
    using IAttributeSet = global::Android.Util.IAttributeSet;
    using Shire.Core.Maps;

    public abstract class BaseAndroidMapView : RelativeLayout, IControlLifeCycle
    {
        public abstract IMap Map { get; }

        protected abstract int MapLayout { get; }

        public abstract void OnCreate(Bundle bundle);

        public abstract void OnResume();

        public abstract void OnPause();

        public abstract void OnLowMemory();

        public abstract void OnSaveInstanceState(Bundle outState);

        protected abstract void Init();

        public virtual void OnDestroy()
        {
            (this.Map as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java instance; Init is not called here, so no
        /// content is inflated on this path.
        /// </summary>
        protected BaseAndroidMapView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
        {
        }

        protected BaseAndroidMapView(Context context)
			: base(context)
        {
            this.Init();
        }

        protected BaseAndroidMapView(Context context, IAttributeSet attrs)
			: base(context, attrs)
        {
            this.Init();
        }

        protected BaseAndroidMapView(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
        {
            this.Init();
        }

        protected BaseAndroidMapView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
			: base(context, attrs, defStyleAttr, defStyleRes)
        {
            this.Init();
        }
    }
}
