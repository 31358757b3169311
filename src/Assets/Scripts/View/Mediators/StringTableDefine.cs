// Localization keys used by BossRoomMediator (same texts as the other screens use).
public static class StringTableDefine
{
    /// <summary>
    /// JobFairMediator passes "text_225", "text_192" and "text_193" to Localization.Get as
    /// literals, the same keys as CommonTips, Prompt and BuyItem5 here, so a key changed here
    /// leaves those calls on the old text.
    /// </summary>
    public const string StringTable1CommonTips = "text_225";
    public const string StringTable1Prompt = "text_192";
    public const string StringTable1BuyItem5 = "text_193";
    public const string StringTable1CommonBtn1 = "text_62";
    public const string StringTable1CommonBtn2 = "text_63";
    public const string StringTable1Insufficient = "text_633";
    public const string StringTable1DailyFriendDoctorLimit = "text_327";
    public const string StringTable1SelfDocScanLmit = "text_328";
    public const string StringTable1Radar2 = "text_629";
    public const string StringTable1ScanErr = "text_342";
    public const string StringTable1ScanStoryNodeTodayCap = "text_338";
    public const string StringTable1ScanStoryNodeOffline = "text_622";
    public const string StringTable1NoNet4ScanFriend = "text_644";
    public const string StringTable1NoNetForQRCode = "text_645";
    // boss-room only texts
    public const string StringTable1Doctor = "boss_doctor";
    /// <summary>
    /// These keys use a named form instead of the numbered "text_N" form; the reset and rename
    /// confirmations each come as a Ticket key and a Cost key.
    /// </summary>
    public const string StringTable1NapNotAvailable = "boss_nap_not_available";
    public const string StringTable1SecretaryPriceTooltip = "boss_secretary_price_tooltip";
    public const string StringTable1DocResetConfirmTicket = "boss_doc_reset_confirm_ticket";
    public const string StringTable1DocResetConfirmCost = "boss_doc_reset_confirm_cost";
    public const string StringTable1DocRenameConfirmTicket = "boss_doc_rename_confirm_ticket";
    public const string StringTable1DocRenameConfirmCost = "boss_doc_rename_confirm_cost";
}
