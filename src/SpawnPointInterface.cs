/// <summary>
/// Lets callers make any implementing object spawn a target through spawnTarget.
/// </summary>
public interface spawnPoint
{
    void spawnTarget();
}
