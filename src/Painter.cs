/// <summary>
/// The stroke canvas of the writing screens: a press counts only while painting.
/// </summary>
public class Painter : Eraser2D
{
    public System.Action onPainterFirstPressed;

    public bool painting { get; set; }

    public override void OnPressed()
    {
        if (!painting)
        {
            return;
        }
        if (onPainterFirstPressed != null) onPainterFirstPressed();
        base.OnPressed();
    }
}
