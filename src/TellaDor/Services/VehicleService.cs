/*
 * Loads the exercise's vehicle asset and spawns it. InitializeInScene first checks for a repeated
 * initialization. It then loads VehicleStaticInfo from Resources by the configured vehicle name,
 * spawns the vehicle, and marks the service ready before raising OnServiceReady. SpawnVehicle
 * creates the vehicle once; later calls only reset its pose.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Zenject;

namespace TellaDor.Services
{
    public class VehicleService : AbstractService, IVehicleService
    {
        [Inject]
        private DiContainer _container;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public event Action OnStartSpawn;
        public event Action OnCompletedSpawn;
        public VehicleStaticInfo StaticInfo { get; private set; }
        public SpawnedVehicle MainVehicle { get; private set; }

        public VehicleService(ServiceHelper serviceHelper) : base(serviceHelper)
        {
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // On a repeat call, the failure event carries code 1 and nothing is loaded or spawned.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ServiceInitializationError.ServiceAlreadyInitialized, 1, string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            StaticInfo = Resources.Load<VehicleStaticInfo>(exerciseConfiguration.Vehicle);
            SpawnVehicle();
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// This reads StaticInfo, so InitializeInScene must have run first.
        /// </summary>
        public void SpawnVehicle()
        {
            OnStartSpawn?.Invoke();
            if (MainVehicle == null)
            {
                // Instantiating through the container lets Zenject inject the prefab's components.
                // The dynamics are built from its VehicleBase and the asset's excavator settings.
                var model3D = _container.InstantiatePrefab(StaticInfo.Prefab);
                var dynamics = Vehicle.Create(model3D.GetComponent<VehicleBase>(), StaticInfo.ExcavatorSettings);
                MainVehicle = new SpawnedVehicle(model3D, dynamics);
            }
            else
            {
                // A respawn moves the existing object back to the prefab asset's stored position
                // and rotation instead of creating another.
                MainVehicle.Model3D.transform.position = StaticInfo.Prefab.transform.position;
                MainVehicle.Model3D.transform.rotation = StaticInfo.Prefab.transform.rotation;
            }
            OnCompletedSpawn?.Invoke();
        }
    }
}
