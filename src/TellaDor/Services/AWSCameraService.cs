/*
 * Stores the new pivot on its single camera and then raises OnCameraPivotChanged with the camera,
 * the pivot and the pivot's type.
 */
namespace TellaDor.Services
{
    public class AWSCameraService : IAWSCameraService
    {
        private readonly AWSCamera _camera = new AWSCamera();

        public event CameraPivotChanged OnCameraPivotChanged;

        public void ChangePivot(AWSCamera.Pivot pivot)
        {
            _camera.CurrentPivot = pivot;
            // A null pivot throws when pivot.Type is read, after CurrentPivot has already been
            // set.
            OnCameraPivotChanged?.Invoke(_camera, pivot, pivot.Type);
        }
    }
}
