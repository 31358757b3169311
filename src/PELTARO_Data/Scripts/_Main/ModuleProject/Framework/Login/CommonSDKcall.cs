using System;
using System.Collections;

namespace PELTARO
{
    /// <summary>
    /// One asynchronous call into a login SDK (Login, Bind...): IsDone once the SDK has answered through the callback.
    /// </summary>
    public class CommonSDKcall
    {
        public bool IsDone { get; private set; }

        public CommonSDKcall(Action<Hashtable, Action<LoginSDKInfo, ResultEnum, Hashtable>> call, Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> callback)
        {
            call(data, (sdkinfo, result, returnData) =>
            {
                callback(sdkinfo, result, returnData);
                IsDone = true;
            });
        }
    }
}
