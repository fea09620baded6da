/*
 * Vehicle service contract: InitializeInScene loads an exercise's vehicle and SpawnVehicle places
 * it, with start and completed spawn events around it. SpawnedVehicle pairs the instantiated scene
 * object with its dynamics model; both references are fixed at construction.
 */
using System;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services
{
    public class SpawnedVehicle
    {
        public GameObject Model3D { get; }
        public Vehicle Dynamics { get; }

        public SpawnedVehicle(GameObject model3D, Vehicle dynamics)
        {
            Model3D = model3D;
            Dynamics = dynamics;
        }
    }

    public interface IVehicleService : IService
    {
        event Action OnStartSpawn;
        event Action OnCompletedSpawn;
        VehicleStaticInfo StaticInfo { get; }
        SpawnedVehicle MainVehicle { get; }
        void InitializeInScene(IExerciseConfiguration exerciseConfiguration);
        void SpawnVehicle();
    }
}
