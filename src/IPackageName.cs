/*
 * A contract for any type that exposes a read-only package name.
 */
namespace EmulatorUltra
{
    public interface IPackageName
    {
        string PackageName { get; }
    }
}
