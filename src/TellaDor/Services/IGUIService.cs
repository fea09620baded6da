/*
 * Lets callers show or hide the HUD and ask whether VR is active.
 */
namespace TellaDor.Services
{
    public interface IGUIService
    {
        bool IsVRActive { get; }
        void ShowHUD();
        void HideHUD();
    }
}
