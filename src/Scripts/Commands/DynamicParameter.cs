/// <summary>
/// 任务触发参数（商店里看笑话）
/// </summary>
public static class DynamicParameter
{
    public const int SHOP_JOKE_READ = MissionTriggerType.SICK_JOKE;             // 商店里看一个新的冷笑话
    public const int GAME_EVENT_READ_NEW_JOKE = MissionTriggerType.SICK_JOKE;   // 任务: 看新的冷笑话
}
