// Stands for Mono.Android's Android.Net.Uri, only the members the app calls.
namespace Android.Net
{
    public sealed class Uri
    {
        private readonly string uriString;

        private Uri(string uriString)
        {
            this.uriString = uriString;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return uriString;
        }
    }
}
