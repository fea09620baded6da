/*
 * Stores a floating-dump flag set by callers; nothing here reads it.
 */
namespace VehicleDynamics
{
    public class Dumper : IDumper
    {
        public bool FloatingDump { get; private set; }

        public void SetFloatingDump(bool floatingDump)
        {
            FloatingDump = floatingDump;
        }
    }
}
