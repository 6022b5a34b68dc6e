/// <summary>
/// Holds the states a level plate can show: current or completed.
/// </summary>
public static class Level
{
    public enum State { Current, Completed }
}
