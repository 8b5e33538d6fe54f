/*
 * Renders the report template in an off-screen WebView and hands it to the Android print service
 * as an A4 document. CreateWebView builds the view, loads the template from ReportTemplatePath and
 * routes the page-load event to WebViewFinishedLoading. CreatePdf then turns the loaded view into
 * a print job named after the report.
 */
using System.Diagnostics;
using System.Runtime;
using Ralranor.App.Shared;

namespace Ralranor.App.Android
{
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Print;
    using global::Android.Webkit;

    internal class AndroidReportHandler : BaseReportHandler<WebView>
    {
        private readonly Activity activity;


        public AndroidReportHandler(IDispatcher dispatcher, Activity activity) : base(dispatcher)
        {
            this.activity = activity;
        }

        protected override string GetTempDir()
        {
            return Application.Context.ExternalCacheDir.AbsolutePath;
        }

        protected override void CreateWebView()
        {
            WebView = new WebView(Application.Context);
            var w = 2102;
            var h = 2973;
            // Layout assigns the view fixed bounds directly, which gives it a size to render into
            // without a parent layout pass.
            WebView.Layout(0, 0, w, h);

            // Fixes the text scale at 100 percent for the rendered report.
            WebView.Settings.TextZoom = 100;
            var androidWebClient = new WebViewCallBack();
            androidWebClient.PageLoadFinished += WebViewFinishedLoading;
            WebView.SetWebViewClient(androidWebClient);

            WebView.Settings.AllowFileAccess = true;
            WebView.Settings.AllowContentAccess = true;
            WebView.LoadUrl("file:///" + ReportTemplatePath);
        }

        protected override void CreatePdf(string reportDisplayName)
        {
            var printMgr = (PrintManager)activity.GetSystemService(Context.PrintService);
            var printAdapter = WebView.CreatePrintDocumentAdapter(reportDisplayName);
            var builder = new PrintAttributes.Builder();

            var attributes = builder.SetMediaSize(PrintAttributes.MediaSize.IsoA4).Build();

            // The print service shows the system print UI for this job.
            printMgr.Print(reportDisplayName, printAdapter, attributes);
        }
    }
}
