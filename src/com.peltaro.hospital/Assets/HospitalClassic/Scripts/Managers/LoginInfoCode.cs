using PELTARO;

/// <summary>
/// Results of the login and cloud-save calls: the info strings LoginManager's callbacks pass, and the error codes the
/// game server answers.
/// </summary>
public static class LoginInfoCode
{
	public const string SUCCESS = "success";
	public const string ERR_RELOGIN = "err_relogin";
	public const string ERR_SDKERR = "err_sdkerr";
	public const string ERR_CANCEL = "err_cancel";
	public const string ERR_BINDNOTAVAILABLE = "err_binNotAvaliable";
	public const string errAccountTransferConflict = "err_AccountTransferConflict";
	public const string errValidateTimeError = nameof(ReturnCode.ER_ValidateTimeError);
	public const string errAuthProviderMobSMSPhoneFormat = "errAuthProviderMobSMSPhoneFormat";
	public const string errAuthProviderMobSMSVerifiyCodeWrong = "errAuthProviderMobSMSVerifiyCodeWrong";
	public const string errAuthProviderMobSMSVerifiyTooOften = "errAuthProviderMobSMSVerifiyTooOften";
	public const string errSaveProfileFailed = "errSaveProfileFailed";
}
