/// <summary>
/// Contacts and share texts of the platform (Resources/platform_config, JSON).
/// </summary>
public class PlatFormConfig
{
    public class Contact
    {
        public string BBS;
        public string QQGroup;
        public string Weixin;
    }

    public class ShareConfig
    {
        public string Title;
        public string Desc;
        public string Url;
        public string WxAppId;
    }

    public Contact mContact;
    public ShareConfig mShareCfg;
}
