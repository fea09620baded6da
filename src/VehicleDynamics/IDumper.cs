/*
 * Contract for reading and setting the floating-dump flag.
 */
namespace VehicleDynamics
{
    public interface IDumper
    {
        bool FloatingDump { get; }
        void SetFloatingDump(bool floatingDump);
    }
}
