/*
 * Version bounds and a download link for one platform, fetched without a token by GetAppVersion.
 * AppVersion is pre-created, so even a failed call yields a non-null object.
 */
namespace NortaVex.ApiObjects
{
    public class AppVersionInfo
    {
        public string AppPlatform { get; set; }
        public string MinVersion { get; set; }
        public string MaxVersion { get; set; }
        public string DownloadUrl { get; set; }
    }

    public class AppVersionResponse : BaseResponse
    {
        public AppVersionInfo AppVersion { get; set; }

        public AppVersionResponse()
        {
            AppVersion = new AppVersionInfo();
        }
    }
}
