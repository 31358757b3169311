using System;

namespace PELTARO
{
    /// <summary>
    /// One SDK of a manager (login, IAP, hot update...): its name (the enum value, also its class name), whether the
    /// game uses it, and the platforms (BuildPlatform flags) and project types it is available for.
    /// </summary>
    [Serializable]
    public class BaseSDKInfo<T> where T : struct
    {
        public string Name;
        public bool IsActive;
        public int AvailablePlatform;
        public int AvailableType;

        public BaseSDKInfo(T sdkenum, bool active = false)
        {
            Name = sdkenum.ToString();
            IsActive = active;
        }
    }
}
