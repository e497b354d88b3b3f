// Stand-in for Android's Android.OS namespace: the saved state an activity is created with.
namespace Android.OS
{
    public sealed class Bundle
    {
    }
}
