/// <summary>
/// 地图广告牌当前显示的广告（RandomBillboard 按图片名设置，ClickBillboardCmd 按它打开对应的提示或链接）
/// </summary>
public enum BillboardType
{
	Coconut,
	NaughtyKitties,
	OneTapHero,
	MovieAD,		// 看视频广告领钻石
	SodaWorld,
	Designer,		// 设计师界面 11-108
	HomeBehind,
	FanXiao,
	Shio,
	EggXEgg,
	TaoBao,
}
