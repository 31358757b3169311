namespace PELTARO
{
    /// <summary>Error codes of the login/account server (its answer's "code").</summary>
    public enum ReturnCode
    {
        ER_PleaseRelogin,
        ER_AccountTransferConflict,
        ER_SocialAccountNotAvaliable,
        ER_ValidateTimeError,
    }
}
