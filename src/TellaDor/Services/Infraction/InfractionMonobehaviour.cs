/*
 * Base component for infraction rules: subclasses supply Init and IsInfringing and call
 * FireInfractionEvent, the only place OnInfraction can be raised. It increments EventCount before
 * notifying, so handlers see 1 on the first infraction. Id, category and points come from the
 * serialized public fields.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public abstract class InfractionMonobehaviour : MonoBehaviour, IInfraction
    {
        public InfractionId id;
        public Category category;
        public int points;

        protected bool _initialized;

        public InfractionId infractionId => id;
        public Category Category => category;
        public int Points { get => points; set => points = value; }
        public int EventCount { get; private set; }
        public event Action<IInfraction> OnInfraction;

        public abstract void Init();

        public abstract bool IsInfringing();

        public virtual void Dispose()
        {
            _initialized = false;
            // Disabling the component stops its Unity update callbacks until it is enabled again.
            enabled = false;
        }

        protected void FireInfractionEvent()
        {
            EventCount++;
            OnInfraction?.Invoke(this);
        }
    }
}
