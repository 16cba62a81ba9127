namespace SoldeLin
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int adView = 0x7f080000;
            public const int webview = 0x7f080001;
        }

        public partial class Layout
        {
            public const int activity_main = 0x7f0b0000;
        }

        public partial class String
        {
            public const int adsinterstitial = 0x7f0f0000;
            public const int app_name = 0x7f0f0001;
        }
    }
}
