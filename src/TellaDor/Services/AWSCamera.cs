/*
 * Camera state holding the current pivot, which has a name and a driving or exterior type.
 */
namespace TellaDor.Services
{
    public class AWSCamera : ILogicCamera
    {
        public enum PIVOT_TYPE
        {
            DRIVING,
            EXTERIOR
        }

        public class Pivot
        {
            public string Name;
            public PIVOT_TYPE Type;
        }

        public Pivot CurrentPivot { get; set; }
    }
}
