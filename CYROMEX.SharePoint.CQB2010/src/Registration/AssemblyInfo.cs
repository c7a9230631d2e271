namespace CYROMEX.Registration.AssemblyInformation
{
    /// <summary>
    /// Information on the assembly; the pages only declare a field of it.
    /// </summary>
    public class AssemblyInfo
    {
    }
}
