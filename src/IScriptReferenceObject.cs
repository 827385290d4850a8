/// <summary>
/// Contract for copying data from another object of this interface type.
/// </summary>
public interface IScriptReferenceObject
{
    void CopyData(IScriptReferenceObject fromObject);
}
