/*
 * Exposes the camera's current pivot as an AWSCamera.Pivot value.
 */
namespace TellaDor.Services
{
    public interface ILogicCamera
    {
        AWSCamera.Pivot CurrentPivot { get; }
    }
}
