// Names the mediators register under (their UI object names in GameFacade).
public static class Constants
{
    public const string BOSSROOM_UI = "BossRoomUI";
    public const string CUTPEACH_UI = "CutPeachUI";
    public const string DESIGNER_UI = "DesignerUI";
    public const string DISCOUNT_UI = "DiscountUI";
    public const string MESSAGEBOX_UI = "MessageBoxUI";
}
