// Stand-in for the ad service (UnityEngine.Advertisements): there is no ad network here, so no ad is ever ready.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isShowing => false;
        public static bool IsReady() => false;
        public static void Show() { }
    }
}
