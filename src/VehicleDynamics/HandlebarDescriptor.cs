/*
 * Component pointing at a model's handlebar Transform.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class HandlebarDescriptor : MonoBehaviour
    {
        public Transform handlebar;
    }
}
