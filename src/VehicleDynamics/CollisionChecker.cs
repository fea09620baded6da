/*
 * Records the latest physics contact on this object and raises OnCollision on every enter, stay
 * and exit callback.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class CollisionChecker : MonoBehaviour
    {
        public event Action OnCollision;

        public Vector3 CollisionPoint { get; private set; }
        public Vector3 CollisionNormal { get; private set; }

        private void OnCollisionEnter(Collision collision)
        {
            // Only the first contact's point and normal are kept.
            SetContact(collision.contacts[0].point, collision.contacts[0].normal);
        }

        private void OnCollisionStay(Collision collision)
        {
            SetContact(collision.contacts[0].point, collision.contacts[0].normal);
        }

        private void OnCollisionExit(Collision collision)
        {
            // Exit clears both to zero vectors, so listeners can treat a zero normal as no
            // contact.
            SetContact(Vector3.zero, Vector3.zero);
        }

        private void SetContact(Vector3 point, Vector3 normal)
        {
            CollisionPoint = point;
            CollisionNormal = normal;
            OnCollision?.Invoke();
        }
    }
}
