// Stands for Mono.Android's Android.Print namespace: PrintManager, PrintDocumentAdapter and
// PrintAttributes, only the members the app calls.
using Android.StandIn;

namespace Android.Print
{
    /// <summary>
    /// Android shows its print dialog for the job; here the job is printed as
    /// "android: print NAME (MEDIA): FILE".
    /// </summary>
    public class PrintManager : Java.Lang.Object
    {
        public void Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            Device.Print("print " + printJobName + " (" + attributes.Media + "): " + documentAdapter.FilePath);
        }
    }

    /// <summary>
    /// What a web view prints: the file of its page.
    /// </summary>
    public class PrintDocumentAdapter
    {
        internal PrintDocumentAdapter(string filePath)
        {
            FilePath = filePath;
        }

        internal string FilePath { get; }
    }

    public class PrintAttributes
    {
        private PrintAttributes(MediaSize media)
        {
            Media = media;
        }

        internal MediaSize Media { get; }

        public sealed class MediaSize
        {
            private readonly string id;

            private MediaSize(string id)
            {
                this.id = id;
            }

            public static MediaSize IsoA4 { get; } = new MediaSize("ISO_A4");

            public override string ToString()
            {
                return id;
            }
        }

        public sealed class Builder
        {
            private MediaSize media;

            public Builder SetMediaSize(MediaSize mediaSize)
            {
                media = mediaSize;
                return this;
            }

            public PrintAttributes Build()
            {
                return new PrintAttributes(media);
            }
        }
    }
}
