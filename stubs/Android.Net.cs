// Stand-in for Android's Android.Net namespace: an address, kept as the text it was parsed from.
namespace Android.Net
{
    public class Uri
    {
        readonly string address;

        Uri(string address)
        {
            this.address = address;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return address;
        }
    }
}
