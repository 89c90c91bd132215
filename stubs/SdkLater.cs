// Stand-in helper for the mobile SDK stand-ins (Facebook, ads, Firebase): runs their answers on a
// later frame, as a round trip to the service would, through Engine.onUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

static class SdkLater
{
    static List<(int frame, Action action)> queue = new List<(int, Action)>();

    static SdkLater()
    {
        Engine.onUpdate += Tick;
    }

    public static void Run(Action action)
    {
        queue.Add((Time.frameCount, action));
    }

    static void Tick()
    {
        var due = queue.FindAll(q => q.frame < Time.frameCount);
        queue.RemoveAll(q => q.frame < Time.frameCount);
        foreach (var q in due)
        {
            Engine.Run(q.action);
        }
    }
}
