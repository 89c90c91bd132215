/// <summary>
/// The buttons a popup offers: OK alone, or yes and no.
/// </summary>
public enum PopupType
{
    OK,
    YES_NO
}
