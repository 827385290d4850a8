/// <summary>
/// Contract with a single parameterless Spawn call that returns nothing.
/// </summary>
public interface IObjectSpawner
{
    void Spawn();
}
