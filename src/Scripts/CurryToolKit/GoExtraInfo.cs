using System;
using UnityEngine;

// Added by ObjectPool to each pooled GameObject: the pool key (prefab path) and the pool's create/destroy events.
public class GoExtraInfo : MonoBehaviour {
    public string TYPE_NAME { get; set; }

    public event Action<bool> onCreateEvent;    // true: taken back out of the pool
    public event Action onDestroyEvent;         // put into the pool

    public void onCreate(bool fromPool = false) {
        if (onCreateEvent != null)
            onCreateEvent(fromPool);
    }

    public void onDestroy() {
        if (onDestroyEvent != null)
            onDestroyEvent();
    }
}
