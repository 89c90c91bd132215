/// <summary>
/// A map mode: writing or meaning.
/// </summary>
public enum MapMode
{
    WRITING,
    MEANING
}
