// Stand-in for Android's Android.Widget namespace: the game names it and uses none of its members.
namespace Android.Widget
{
}
