// Stand-in for the GameSparks SDK's Unity side: GameSparksUnity (the component on the GameSparks
// object) adds the platform and connects to the game server a frame after it starts, unless
// GameSparksServer.reachable is false (no network): then GS.Available stays false.
using System;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Platforms
{
    public abstract class PlatformBase : MonoBehaviour
    {
        // Answers already arrive on the main thread here.
        public void ExecuteOnMainThread(Action action) { action(); }
    }

    public class GameSparksUnity : MonoBehaviour
    {
        void Awake()
        {
            gameObject.AddComponent<Unity.DefaultPlatform>();
        }

        void Start()
        {
            if (GameSparksServer.reachable)
            {
                SdkLater.Run(() =>
                {
                    GS.Available = true;
                    GS.GameSparksAvailable?.Invoke(true);
                });
            }
        }
    }
}

namespace GameSparks.Unity
{
    public class DefaultPlatform : Platforms.PlatformBase { }
}
