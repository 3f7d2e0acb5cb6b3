namespace Shared.Constants
{
    /// <summary>
    /// Product names and versions shared by the add-in, its API client and the installer.
    /// </summary>
    public static class ProductInfo
    {
        public const string AppName = "Alnovio";
        public const string FriendlyName = "Alnovio";
        public const string AppDescription = "Send files as tracked links instead of attachments";
        public const string ProductVer = "1.0.0.0";
        public const string AppVer = ProductVer;
    }
}
