/*
 * Turns HTML report content into a PDF by way of a platform web view that subclasses create.
 * HandleReportContent writes the content to a template file in the subclass's temp directory and
 * asks for the web view on the UI thread. It then blocks on the semaphore. WebViewFinishedLoading
 * creates the PDF and releases the semaphore, so subclasses must call it when the page has loaded.
 * The shared projectName and reportFailed fields carry state from one report's setup to its
 * completion and its error callback.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using RALRANOR_3RW.View.ViewModel;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.App.Shared
{
    public abstract class BaseReportHandler<T>: IReportHandler
    {
        protected BaseReportHandler(IDispatcher dispatcher)
        {
            this.Dispatcher = dispatcher;
        }

        protected T WebView { get; set; }
        protected IDispatcher Dispatcher { get; }

        protected string ReportTemplatePath => Path.Combine(this.GetTempDir(), "report_template.html");
        /// <summary>
        /// Each read takes the current time, so the file name carries the minute at which it is
        /// read.
        /// </summary>
        protected string ReportOutputPath => Path.Combine(this.GetTempDir(), this.ReportDisplayName + ".pdf");

        private string ReportDisplayName
        {
            get
            {
                // The name is a yyyyMMdd_HHmm timestamp followed by _RALRANOR_Report, with the
                // sanitized project name and an underscore put in front when there is one.
                string displayName = string.Format("{0:yyyyMMdd_HHmm}_RALRANOR_Report", DateTime.Now);

                if (!string.IsNullOrEmpty(this.projectName))
                {
                    displayName = this.projectName + "_" + displayName;
                }

                return displayName;
            }
        }

        /// <summary>
        /// Starts at zero with a maximum of one, so HandleReportContent blocks until
        /// WebViewFinishedLoading releases it, or until writing the template or creating the web
        /// view fails. A second release before the next wait exceeds the maximum and throws.
        /// </summary>
        private readonly System.Threading.Semaphore mutex = new System.Threading.Semaphore(0, 1);

        public void HandleReportContent(string projName, string reportContent, ReportModel model, Action errorAction)
        {
            this.projectName = string.Empty;
            if (!string.IsNullOrEmpty(projName))
            {
                // Removes <, >, / and \ so the name cannot add path separators to the PDF file
                // name, for example "a/b<c>" becomes "abc".
                this.projectName = Regex.Replace(projName, @"([<>/\\])", "");
            }

            // Reset on each call so a failure from an earlier report does not raise the error
            // callback again.
            this.reportFailed = false;
            this.Dispatcher.RunOnUiThread(() =>
            {
                try
                {
                    this.RemoveOldTemplateFile();
                    this.WriteTemplateToFile(reportContent);
                    this.CreateWebView();
                }
                catch (Exception)
                {
                    // No page will load, so the wait is ended here.
                    this.reportFailed = true;
                    this.mutex.Release();
                }
            });

            // The semaphore starts at zero, so this returns only after a failed setup or after
            // WebViewFinishedLoading releases it.
            this.mutex.WaitOne();
            if (this.reportFailed)
            {
                errorAction?.Invoke();
            }
        }

        protected void WebViewFinishedLoading(object sender, EventArgs args)
        {
            this.Dispatcher.RunOnUiThread(() =>
            {
                try
                {
                    // Recomputes the display name from the current time rather than from a value
                    // stored during setup.
                    CreatePdf(this.ReportDisplayName);
                }
                catch (Exception)
                {
                    this.reportFailed = true;
                }
                // Runs whether or not the PDF was created, so the waiting caller is always woken
                // and can check reportFailed.
                this.mutex.Release();
            });
        }

        private void RemoveOldTemplateFile()
        {
            if (File.Exists(this.ReportTemplatePath))
            {
                File.Delete(this.ReportTemplatePath);
            }
        }

        private void WriteTemplateToFile(string content)
        {
            // FileMode.Create truncates any existing file, so stale content cannot remain even
            // without the earlier delete.
            using (FileStream stream = File.Open(this.ReportTemplatePath, FileMode.Create, FileAccess.ReadWrite))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(content);
                }
            }
        }

        protected abstract string GetTempDir();
        protected abstract void CreateWebView();
        protected abstract void CreatePdf(string displayName);

        private string projectName = "";
        private bool reportFailed;
        #region Dispose

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the semaphore is owned here, and it is disposed only on the explicit Dispose path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed objects
                this.mutex?.Dispose();
            }
        }

        #endregion
    }

    /// <summary>
    /// Event data that holds a single message string, set once in the constructor.
    /// </summary>
    public class ScriptEventArgs : EventArgs
    {
        public ScriptEventArgs (string message)
        {
            Message = message;
        }
        public string Message { get; private set; }
    }
}
