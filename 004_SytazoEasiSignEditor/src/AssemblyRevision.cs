/*
 * Sets the assembly version, and repeats the same string as a constant.
 */
[assembly: System.Reflection.AssemblyVersion("3.0.1.995")]
internal static class AssemblyRevision
{
    public const string FullVersion = "3.0.1.995";
}
