/*
 * Carries a popup's content and callbacks for SceneManager.Popup: title, text, type, style,
 * optional image, and OK and cancel callbacks. Alignment is set to centered when the popup is
 * created and can be changed through its setter. The shorter constructor uses the localized
 * "ANNOUNCEMENT" string as the title.
 */
using SS.Scene;
using TMPro;
using UnityEngine;

public class PopupData : Data
{
    /// <summary>
    /// Unless overridden, the popup shows only text, with no callbacks and no image.
    /// </summary>
    public PopupData(string title, string text, PopupType type, CallbackDelegate onOk = null, CallbackDelegate onCancel = null, PopupStyle style = PopupStyle.TEXT_ONLY, Sprite image = null)
    {
        this.title = title;
        this.text = text;
        this.type = type;
        this.style = style;
        this.onOk = onOk;
        this.onCancel = onCancel;
        this.image = image;
        this.alignment = TextAlignmentOptions.Center;
    }

    /// <summary>
    /// Chains to the full constructor, adding only the localized title.
    /// </summary>
    public PopupData(string text, PopupType type, CallbackDelegate onOk = null, CallbackDelegate onCancel = null, PopupStyle style = PopupStyle.TEXT_ONLY, Sprite image = null) :
        this(Localizes.GetString("ANNOUNCEMENT"), text, type, onOk, onCancel, style, image)
    {

    }

    public string title { get; set; }

    public string text { get; set; }

    public PopupType type { get; set; }

    public PopupStyle style { get; set; }

    public Sprite image { get; set; }

    public CallbackDelegate onOk { get; set; }

    public CallbackDelegate onCancel { get; set; }

    /// <summary>
    /// Set to Center by both constructors; change it after construction.
    /// </summary>
    public TextAlignmentOptions alignment { get; set; }
}
