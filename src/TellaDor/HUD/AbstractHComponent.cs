/*
 * Empty base class for HUD components.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public abstract class AbstractHComponent : MonoBehaviour
    {
    }
}
