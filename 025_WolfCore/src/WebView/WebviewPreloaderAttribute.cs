using System;

namespace Wolf.Core.Webview {

    /// <summary>
    /// Names the view model whose opening makes this preloader warm the pages that screen leads to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class WebviewPreloaderAttribute : Attribute {
        public Type ViewModelType { get; }

        public WebviewPreloaderAttribute(Type viewModelType) {
            ViewModelType = viewModelType;
        }
    }
}
