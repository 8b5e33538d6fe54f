/*
 * Opens an order URL by sending an ACTION_VIEW intent from the held activity, so that Android
 * picks an app such as a browser to show it.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Webkit;
using RALRANOR_3RW.Presenter.Interface;

namespace Ralranor.App.Android
{
    internal class OrderSoftStarterService : IOrderSoftStarterService
    {
        private Activity activityMain;

        public OrderSoftStarterService(Activity activity)
        {
            activityMain = activity;
        }

        public void Order(string url)
        {
            var uri = global::Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView);
            intent.SetData(uri);
            // StartActivity throws if no installed app handles the intent.
            activityMain.StartActivity(intent);
        }
    }
}
