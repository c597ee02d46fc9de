/// <summary>
/// Lists the two states, Moving and Attacking, that PaloState values take.
/// </summary>
public enum PaloState
{
    Moving,
    Attacking
}
