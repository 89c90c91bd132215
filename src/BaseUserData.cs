/// <summary>
/// Empty base for the player data that BaseUserLogic reads and writes.
/// </summary>
public class BaseUserData
{
}
