// Stand-in for the VR hand-tracking device's UI interaction manager: the factory keeps the interactables that each
// manager it creates would serve; no hand is tracked.
using System.Collections.Generic;

namespace VRUILeapInteractionManager
{
    public interface IVRLeapInteractable
    {
    }

    public class VRUILeapInteractionManagerFactory
    {
        public List<IVRLeapInteractable[]> Created { get; } = new List<IVRLeapInteractable[]>();

        public void Create(IVRLeapInteractable[] interactables)
        {
            Created.Add(interactables);
        }
    }
}
