/*
 * A Unity component that holds only a public array of transforms.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class VPPIntegration : MonoBehaviour
    {
        public Transform[] miscellaneousTransforms;
    }
}
