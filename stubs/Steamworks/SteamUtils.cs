/*
 * Stand-in for Steamworks.NET's SteamUtils: the id of the running app.
 */
namespace Steamworks
{
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return new AppId_t(SteamStandIn.APP_ID);
        }
    }
}
