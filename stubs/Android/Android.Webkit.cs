// Stands for Mono.Android's Android.Webkit namespace: WebView, WebViewClient, WebSettings and
// JavascriptInterfaceAttribute, only the members the app and the host call.
using Android.Content;
using Android.OS;
using Android.Print;
using Android.StandIn;
using Android.Views;

namespace Android.Webkit
{
    /// <summary>
    /// Marks a method that a page may call through an object added with AddJavascriptInterface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class WebViewClient
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebSettings
    {
        public enum LayoutAlgorithm
        {
            Normal = 0
        }

        public bool DomStorageEnabled { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool SaveFormData { get; set; }
        public int TextZoom { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowContentAccess { get; set; }

        public void SetLayoutAlgorithm(LayoutAlgorithm algorithm)
        {
        }
    }

    /// <summary>
    /// A web view without a browser: it "loads" a file page (file:///android_asset/... from the
    /// app's Assets folder, or a file on the device), which must exist, and then calls its client's
    /// OnPageFinished on the UI thread; every javascript: URL it is given is written to
    /// <see cref="Device.Output"/> as one line, the script alone. The page's side (its messages)
    /// comes from the host through the objects added with AddJavascriptInterface.
    /// </summary>
    public class WebView : View
    {
        private const string JavascriptScheme = "javascript:";
        private const string AssetPrefix = "file:///android_asset/";
        private const string FileScheme = "file://";

        private readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        private WebViewClient client;

        public WebView(Context context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>
        /// The URL of the page loaded last.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Stand-in only: the objects the page sees as window.NAME, by name.
        /// </summary>
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => javascriptInterfaces;

        public void SetInitialScale(int scaleInPercent)
        {
        }

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            javascriptInterfaces[interfaceName] = obj;
        }

        public void LoadUrl(string url)
        {
            if (url.StartsWith(JavascriptScheme, StringComparison.Ordinal))
            {
                var script = url.Substring(JavascriptScheme.Length).TrimStart();
                Device.Output.WriteLine(script.Replace("\r", "").Replace("\n", " "));
                return;
            }

            var path = PagePath(url);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The page " + url + " is not there.", path);
            }
            Url = url;
            new Handler(Looper.MainLooper).Post(() => client?.OnPageFinished(this, url));
        }

        /// <summary>
        /// Printing the page prints the file it was loaded from.
        /// </summary>
        public PrintDocumentAdapter CreatePrintDocumentAdapter(string documentName)
        {
            return new PrintDocumentAdapter(PagePath(Url));
        }

        private static string PagePath(string url)
        {
            if (url.StartsWith(AssetPrefix, StringComparison.Ordinal))
            {
                return Path.Combine(Device.AppFolder, "Assets", url.Substring(AssetPrefix.Length));
            }
            return url.StartsWith(FileScheme, StringComparison.Ordinal) ? Path.GetFullPath(url.Substring(FileScheme.Length)) : url;
        }
    }
}
