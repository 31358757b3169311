/// <summary>Social apps a share can go to.</summary>
public enum SocialType
{
	WeChat,
	WeChatMoments,
	QQ,
	QZone,
	SinaWeibo,
	Facebook,
	Twitter,
}
