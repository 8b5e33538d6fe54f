// Written by hand in place of the file Android's resource compiler makes from Resources/ (Debian's
// aapt has no Android framework to link against here): the ids the code names, matching
// Resources/layout/activity_main_webview.xml. The numbers are in aapt's form (0x7f package, type,
// entry); the stand-in inflates the layout by these names, so only their being distinct per type
// matters.
namespace Ralranor.App
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int activity_main_webview = 0x7f020000;
        }

        public partial class Layout
        {
            public const int activity_main_webview = 0x7f030000;
        }
    }
}
