/*
 * A camera pivot change event, and the call that sets the pivot.
 */
namespace TellaDor.Services
{
    public delegate void CameraPivotChanged(ILogicCamera camera, AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type);

    public interface IAWSCameraService
    {
        event CameraPivotChanged OnCameraPivotChanged;
        void ChangePivot(AWSCamera.Pivot pivot);
    }
}
