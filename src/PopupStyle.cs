/// <summary>
/// Popup styles; only a text-only style is defined.
/// </summary>
public enum PopupStyle
{
    TEXT_ONLY
}
