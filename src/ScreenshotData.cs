/*
 * Scene data carrying a screenshot's file path and sprite, passing the optional shown and hidden
 * callbacks on to the base Data.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;
using SS.Scene;
using UnityEngine;

public class ScreenshotData : Data
{
    public string imagePath = null;
    public Sprite sprite = null;

    public ScreenshotData(string imagePath, Sprite sprite, CallbackDelegate onShown = null, CallbackDelegate onHidden = null)
        : base (onShown, onHidden)
    {
        // Both values are stored as given, and null is accepted for either.
        this.imagePath = imagePath;
        this.sprite = sprite;
    }
}
