// Stand-in for Android's launcher: it constructs the app's launcher activity and creates it, as
// Android does when the app is started.
namespace Flight
{
    static class Program
    {
        static void Main()
        {
            new Activity1().PerformCreate(null);
        }
    }
}
