/*
 * Checks how vehicle components turn commands into the fields and input channels of excavator,
 * bulldozer, truck and hauler physics. Each test builds physics through Scene, wraps it with
 * Vehicle.Create and optional settings, drives an interior component, and reads what the
 * controller received. Many tests show that inputs reach the physics only while the engine works
 * and the component is neither blocked nor disabled. Timed behaviour is advanced with PlayerLoop
 * frames.
 */
using Example;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;

namespace TellaDor.Tests
{
    public class VehicleDynamicsTests : SceneTest
    {
        /// <summary>
        /// Creates the physics, wraps it with the given settings and starts the engine, so callers
        /// get a running excavator unless they stop it.
        /// </summary>
        private static Vehicle Excavator(ExcavatorSettings settings, out VPHydraulicTrackedVehicleController physics)
        {
            physics = Scene.Excavator();
            var vehicle = Vehicle.Create(physics, settings);
            Scene.StartEngine(physics, true);
            return vehicle;
        }

        [Fact]
        public void BackhoeInputsReachTheControlOnlyWhileWorkingEnabledAndUnblocked()
        {
            var vehicle = Excavator(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>(), out var physics);
            var control = physics.GetComponent<ExcavatorLoaderControl>();
            var excavator = vehicle.GetInteriorComponent<IExcavatorBackhoe>();

            // Backhoe inputs pass straight through except the bucket: its 0.6 lands on
            // frontBucketInput negated, as -0.6.
            excavator.SetSwingInput(0.5f);
            excavator.SetBoomInput(1f);
            excavator.SetArmInput(-0.8f);
            excavator.SetBucketInput(0.6f);
            Assert.Equal((0.5f, 1f, -0.8f, -0.6f), (control.swingInput, control.boomInput, control.armInput, control.frontBucketInput));
            Assert.True(excavator.IsBoomWorking());

            // Blocking is keyed by an owner, here the test object, and the same owner unblocks.
            // While the backhoe is blocked, disabled or has its engine stopped, the control input
            // is written as 0.
            excavator.SetBlocked(this, true);
            excavator.SetBoomInput(1f);
            Assert.Equal(0f, control.boomInput);
            excavator.SetBlocked(this, false);
            excavator.Enabled = false;
            excavator.SetBoomInput(1f);
            Assert.Equal(0f, control.boomInput);
            excavator.Enabled = true;
            Scene.StartEngine(physics, false);
            excavator.SetArmInput(1f);
            Assert.Equal(0f, control.armInput);
        }

        [Fact]
        public void CollisionHoldsTheJointOnlyInTheInputsDirection()
        {
            var vehicle = Excavator(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>(), out var physics);
            var control = physics.GetComponent<ExcavatorLoaderControl>();
            var excavator = vehicle.GetInteriorComponent<IExcavatorBackhoe>();

            // Simulates a contact 0.3 above the bucket joint, with its normal pointing down.
            Scene.Collide(control.rearBucketJoint, control.rearBucketJoint.position + Vector3.up * 0.3f, -Vector3.up);
            // Arm input +1 is held at 0 and armInputGravity goes up to 100, while -1, the opposite
            // direction, passes through.
            excavator.SetArmInput(1f);
            Assert.Equal(0f, control.armInput);
            Assert.Equal(100f, control.armInputGravity);
            excavator.SetArmInput(-1f);
            Assert.Equal(-1f, control.armInput);

            // Sending OnCollisionExit to the joint releases the hold, bringing back input 1 and
            // gravity 1.
            control.rearBucketJoint.gameObject.SendMessage("OnCollisionExit", null);
            excavator.SetArmInput(1f);
            Assert.Equal(1f, control.armInput);
            Assert.Equal(1f, control.armInputGravity);
        }

        [Fact]
        public void BlockedBoomCreepsByHydraulicCompressionUnlessAguilonMode()
        {
            var vehicle = Excavator(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>(), out var physics);
            var control = physics.GetComponent<ExcavatorLoaderControl>();
            var excavator = vehicle.GetInteriorComponent<IExcavatorBackhoe>();
            Scene.Collide(control.rearBucketJoint, control.rearBucketJoint.position + Vector3.up * 0.3f, -Vector3.up);
            // One half-second frame with the contact in place. After it, boom input 1 gives only
            // 0.25, and aguilon mode cuts that to 0.
            PlayerLoop.RunFrame(0.5f);

            excavator.SetBoomInput(1f);
            Assert.Equal(0.25f, control.boomInput, 3);
            excavator.SetAguilonMode(true);
            excavator.SetBoomInput(1f);
            Assert.Equal(0f, control.boomInput);
        }

        [Fact]
        public void SpeedRatesScaleTheControlRatesUntilParametersEditing()
        {
            var settings = ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>();
            settings.hasPriorityModes = true;
            var vehicle = Excavator(settings, out var physics);
            var control = physics.GetComponent<ExcavatorLoaderControl>();
            var excavator = vehicle.GetInteriorComponent<IExcavator>();

            // Rates combine. Boom speed rate 0.5 with heavy load gives 0.425, which is 0.5 × 0.85,
            // and the arm at full rate gives 0.85.
            excavator.SetBoomSpeedRate(0.5f);
            vehicle.GetInteriorComponent<IHeavyLoadMode>().SetActive(true);
            Assert.Equal(0.425f, control.boomExtendRate, 3);
            Assert.Equal(0.85f, control.armContractRate, 3);
            // Priority mode N1 with these arguments brings the swing rate to 0.68.
            vehicle.GetInteriorComponent<IExcavatorPriorityModes>().SetPriorityMode(ExcavatorPriorityModes.Mode.N1, 0f, 1f, 0f);
            Assert.Equal(0.68f, control.swingRate, 3);

            // Parameters editing puts the rates back to 1 and ignores later speed rate calls, such
            // as 2 on the arm.
            excavator.EnableParametersEditing(true);
            Assert.Equal((1f, 1f), (control.swingRate, control.boomExtendRate));
            excavator.SetArmSpeedRate(2f);
            Assert.Equal(1f, control.armExtendRate);
        }

        [Fact]
        public void FaceShovelKeepsTheFrontBucketShutWhileTheTracksMove()
        {
            var settings = ScriptableObject.CreateInstance<ExcavatorLoaderSettings>();
            // With these two settings, the loader reports autoLeveling on.
            settings.areTracksBlockingBucketOpening = true;
            settings.usesLevelCylinder = true;
            var vehicle = Excavator(settings, out var physics);
            var control = physics.GetComponent<ExcavatorLoaderControl>();
            var shovel = vehicle.GetInteriorComponent<IExcavatorOpenableBucket>();

            Assert.True(control.autoLeveling);
            // Unlike the backhoe, the loader's bucket input reaches rearBucketInput unchanged. The
            // front bucket input is also read back as the open bucket pedal.
            shovel.SetBucketInput(0.4f);
            shovel.SetFrontBucketInput(1f);
            Assert.Equal((0.4f, 1f), (control.rearBucketInput, control.frontBucketInput));
            Assert.Equal(1f, shovel.GetOpenBucketPedal());

            // Once a track input is set, the front bucket input is forced to 0.
            vehicle.GetInteriorComponent<ITracks>().SetLeftTrackInput(1f);
            shovel.SetFrontBucketInput(1f);
            Assert.Equal(0f, control.frontBucketInput);
        }

        [Fact]
        public void SideshiftBackhoeDrivesTheExcavatorControl()
        {
            var physics = Scene.SideshiftExcavator();
            var vehicle = Vehicle.Create(physics, ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
            var control = physics.GetComponent<ExcavatorControl>();
            var excavator = vehicle.GetInteriorComponent<IExcavatorSideshiftBackhoe>();

            // The sideshift input is dropped before the engine starts. Afterwards, arm input
            // drives stickInput, and blocking zeroes it again.
            excavator.SetSideshiftInput(1f);
            Assert.Equal(0f, control.sideshiftInput);
            Scene.StartEngine(physics, true);
            excavator.SetSideshiftInput(1f);
            excavator.SetArmInput(-1f);
            Assert.Equal((1f, -1f), (control.sideshiftInput, control.stickInput));
            excavator.SetBlocked(this, true);
            excavator.SetArmInput(-1f);
            Assert.Equal(0f, control.stickInput);
        }

        [Fact]
        public void TracksAreScaledByTheirRatesAndZeroWhenBlockedOrOff()
        {
            var physics = Scene.Bulldozer();
            var tracks = Vehicle.Create(physics).GetInteriorComponent<ITracks>();
            Assert.IsType<Tracks>(tracks);

            tracks.SetLeftTrackInput(1f);
            Assert.Equal(0f, physics.leftTrackInput);
            Scene.StartEngine(physics, true);
            // Rates stored under different keys multiply: 0.5 × 0.8 = 0.4 on both tracks, and the
            // input's sign is kept.
            tracks.SetSpeedRate("a", 0.5f);
            tracks.SetSpeedRate("b", 0.8f);
            tracks.SetLeftTrackInput(1f);
            tracks.SetRightTrackInput(-1f);
            Assert.Equal((0.4f, -0.4f), (physics.leftTrackInput, physics.rightTrackInput));
            // Setting the inputs alone does not make AreTracksMoving true.
            Assert.False(tracks.AreTracksMoving());
            tracks.SetBlocked(this, true);
            tracks.SetLeftTrackInput(1f);
            Assert.Equal(0f, physics.leftTrackInput);
        }

        [Fact]
        public void HydraulicTracksFollowThePowerMode()
        {
            var settings = ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>();
            settings.hasPowerModes = true;
            var vehicle = Excavator(settings, out var physics);
            var rpm = vehicle.GetInteriorComponent<IHydraulicRPMControl>();
            var tracks = vehicle.GetInteriorComponent<ITracks>();
            Assert.IsType<HydraulicTracks>(tracks);

            // ECO sets fast idle to 1600 rpm and scales both track input and swing rate to 0.7.
            rpm.SetMode(HydraulicRPMControl.Mode.ECO);
            tracks.SetLeftTrackInput(1f);
            Assert.Equal(1600f, physics.fastIdleRpm);
            Assert.Equal(0.7f, physics.leftTrackInput, 3);
            Assert.Equal(0.7f, physics.GetComponent<ExcavatorLoaderControl>().swingRate, 3);

            // HIGH_POWER is reported as POWER and raises fast idle to 1800 rpm.
            rpm.SetMode(HydraulicRPMControl.Mode.HIGH_POWER);
            Assert.Equal(HydraulicRPMControl.Mode.POWER, rpm.PowerMode);
            Assert.Equal(1800f, physics.fastIdleRpm);
        }

        [Fact]
        public void RpmControlIdlesAfterThreeSecondsWithoutHydraulicWork()
        {
            var vehicle = Excavator(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>(), out var physics);
            var rpm = vehicle.GetInteriorComponent<IHydraulicRPMControl>();
            var energy = (EnergyProvider)physics.GetInternalObject(typeof(EnergyProvider));

            // Twenty-nine frames of 0.1 seconds, 2.9 seconds in all, keep the control out of
            // idling. One more 0.2 second frame, 3.1 seconds in all, switches it to idle at 1400
            // rpm.
            for (int frame = 0; frame < 29; frame++)
            {
                PlayerLoop.RunFrame(0.1f);
                rpm.UpdateIdlingMode(true);
            }
            Assert.False(rpm.IsIdling);
            PlayerLoop.RunFrame(0.2f);
            rpm.UpdateIdlingMode(true);
            Assert.True(rpm.IsIdling);
            Assert.Equal(1400f, physics.fastIdleRpm);

            // Delivered hydraulic energy counts as work, so the next frame leaves idling and fast
            // idle returns to 1800 rpm.
            energy.sensorDeliveredEnergy = 0.5f;
            rpm.UpdateIdlingMode(true);
            PlayerLoop.RunFrame(0.1f);
            Assert.False(rpm.IsIdling);
            Assert.Equal(1800f, physics.fastIdleRpm);
        }

        [Fact]
        public void AcceleratorLockOverridesThePedal()
        {
            var vehicle = Excavator(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>(), out var physics);
            var rpm = vehicle.GetInteriorComponent<IHydraulicRPMControl>();

            // Locking at 0.5 overrides the pedal's 1, and the throttle channel reads 5000,
            // matching the 10000 that a full handbrake reads in the hauler test.
            rpm.SetAccelerator(0.3f);
            Assert.Equal(0.3f, rpm.GetAccelerator(), 3);
            rpm.LockAcceleratorToValue(true, 0.5f);
            rpm.SetAccelerator(1f);
            Assert.Equal(5000, physics.data.Get(Channel.Input, InputData.Throttle));
        }

        [Fact]
        public void IgnitionFailureLocksHydraulicsOrIgnitionAsTheSettingsSay()
        {
            var vehicle = Excavator(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>(), out var physics);
            // The failure is set with the engine stopped. After the engine starts, track and arm
            // inputs stay at 0.
            Scene.StartEngine(physics, false);
            vehicle.GetInteriorComponent<IExcavatorIgnitionFailure>().SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.UnlockedHydraulics, true);
            Scene.StartEngine(physics, true);
            vehicle.GetInteriorComponent<ITracks>().SetLeftTrackInput(1f);
            vehicle.GetInteriorComponent<IExcavator>().SetArmInput(1f);
            Assert.Equal((0f, 0f), (physics.leftTrackInput, physics.GetComponent<ExcavatorLoaderControl>().armInput));

            // A fresh scene and physics for the second case. With the NoIgnition lock type, the
            // same failure causes block the ignition and keep the throttle at 0.
            PlayerLoop.Reset();
            var settings = ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>();
            settings.ignitionLockType = ExcavatorSettings.IgnitionLockType.NoIgnition;
            vehicle = Vehicle.Create(physics = Scene.Excavator(), settings);
            var failure = vehicle.GetInteriorComponent<IExcavatorIgnitionFailure>();
            failure.SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.UnlockedHydraulics, true);
            failure.SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.EnabledAutoIdle, true);
            Assert.True(vehicle.GetInteriorComponent<IIgnitionController>().IsBlocked);
            vehicle.GetInteriorComponent<IHydraulicRPMControl>().SetAccelerator(1f);
            Assert.Equal(0, physics.data.Get(Channel.Input, InputData.Throttle));
        }

        [Fact]
        public void PrelubricationBlocksTheIgnitionForItsTime()
        {
            var physics = Scene.Excavator();
            var vehicle = Vehicle.Create(physics, ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>());
            // The key is turned without starting the engine through Scene, so prelubrication runs
            // first.
            vehicle.GetInteriorComponent<IIgnitionController>().SetKeyStatus(IgnitionState.Ignite);

            // At 5.9 seconds prelubrication is still running and the key channel is held at
            // Contact. By 6.2 seconds the key reaches Ignite and the engine works.
            PlayerLoop.Run(5.9f);
            Assert.True(vehicle.GetInteriorComponent<IHydraulicsPrelubrication>().IsPrelubricating);
            Assert.Equal((int)IgnitionState.Contact, physics.data.Get(Channel.Input, InputData.Key));
            PlayerLoop.Run(0.3f);
            Assert.False(vehicle.GetInteriorComponent<IIgnitionController>().IsBlocked);
            Assert.Equal((int)IgnitionState.Ignite, physics.data.Get(Channel.Input, InputData.Key));
            Assert.True(vehicle.GetInteriorComponent<IEngine>().IsWorking());
        }

        [Fact]
        public void BladeAndRipperPickTheFrontAndBackLoaderControls()
        {
            var physics = Scene.Bulldozer();
            var vehicle = Vehicle.Create(physics);
            // Child order matters here: the blade drives index 0 and the ripper drives index 1.
            var loaders = physics.GetComponentsInChildren<WheelLoaderControl>();

            // Blade input is dropped before the engine starts.
            vehicle.GetInteriorComponent<IMachineryBlade>().SetLiftInput(1f);
            Assert.Equal(0f, loaders[0].liftInput);
            Scene.StartEngine(physics, true);
            vehicle.GetInteriorComponent<IMachineryBlade>().SetLiftInput(1f);
            vehicle.GetInteriorComponent<IRipper>().SetTiltInput(-1f);
            Assert.Equal((1f, 0f), (loaders[0].liftInput, loaders[0].tiltInput));
            Assert.Equal((0f, -1f), (loaders[1].liftInput, loaders[1].tiltInput));
        }

        [Fact]
        public void RabbitTurtleScalesTheDifferentialRatio()
        {
            var physics = Scene.Truck();
            var modes = Vehicle.Create(physics).GetInteriorComponent<IRabbitTurtleController>();
            int changes = 0;
            modes.OnModeChanged += () => changes++;

            // A toggle gives a ratio of 6. Forcing turtle and toggling again gives 3, and only two
            // mode changes are counted over the three calls.
            modes.ToggleMode();
            Assert.Equal(6f, physics.differential.gearRatio);
            modes.SetTurtleMode();
            modes.ToggleMode();
            Assert.Equal(3f, physics.differential.gearRatio);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void HaulerParkingAndLoadDumpBrakesBlockGearboxAndIgnition()
        {
            var physics = Scene.RigidFrameHauler();
            var vehicle = Vehicle.Create(physics);
            var brakes = vehicle.GetInteriorComponent<IRigidFrameHaulerBrakes>();
            var ignition = vehicle.GetInteriorComponent<IIgnitionController>();
            // A new hauler starts with its ignition blocked.
            Assert.True(ignition.IsBlocked);

            // Two 0.1 second frames after the parking brake is set, the switch is on and the
            // gearbox blocked. Ignition is then free, and the handbrake channel is full at 10000.
            brakes.SetParkingBrake(true);
            PlayerLoop.RunFrame(0.1f);
            PlayerLoop.RunFrame(0.1f);
            Assert.True(physics.parkingBrakeSwitch);
            Assert.True(vehicle.GetInteriorComponent<IGearbox>().IsBlocked);
            Assert.False(ignition.IsBlocked);
            Assert.Equal(10000, physics.data.Get(Channel.Input, InputData.Handbrake));
        }

        [Fact]
        public void HaulerBrakesPressedWhileMovingAreBlocked()
        {
            var physics = Scene.RigidFrameHauler();
            var brakes = Vehicle.Create(physics).GetInteriorComponent<IRigidFrameHaulerBrakes>();
            // At speed 5 the load dump brake is refused. BlockedBrakes is set and the physics
            // switch stays off until the brake is released.
            physics.speed = 5f;

            brakes.SetLoadDumpBrake(true);
            PlayerLoop.RunFrame(0.1f);
            Assert.True(brakes.BlockedBrakes);
            Assert.False(physics.loadDumpBrakeSwitch);
            brakes.SetLoadDumpBrake(false);
            PlayerLoop.RunFrame(0.1f);
            Assert.False(brakes.BlockedBrakes);
        }

        [Fact]
        public void HaulerAutoBrakeHoldsTheServiceBrakeWhenStoppedInGear()
        {
            var physics = Scene.RigidFrameHauler();
            var vehicle = Vehicle.Create(physics);
            var brakes = vehicle.GetInteriorComponent<IRigidFrameHaulerBrakes>();

            // Input channel 4 reads 3000 for a 0.3 service brake. With automatic gear D, the same
            // 0.3 is held at 10000, and a 0.5 brake from the vehicle input gives 5000.
            brakes.SetServiceBrake(0.3f);
            Assert.Equal(3000, physics.data.Get(Channel.Input, 4));
            vehicle.GetInteriorComponent<IGearbox>().SetAutomaticMode(GearboxAutomaticGear.D);
            brakes.SetServiceBrake(0.3f);
            Assert.Equal(10000, physics.data.Get(Channel.Input, 4));
            vehicle.GetInteriorComponent<IVehicleInput>().SetBrake(0.5f);
            Assert.Equal(5000, physics.data.Get(Channel.Input, 4));
        }

        [Fact]
        public void SafetySpeedLimiterFollowsSpeedControlAndFloatingDump()
        {
            var physics = Scene.RigidFrameHauler();
            var vehicle = Vehicle.Create(physics);
            var limiter = vehicle.GetInteriorComponent<ISafetySpeedLimiter>();

            // One frame sets the defaults: 10 km/h forward with the limit flag on, and 0 in
            // reverse. Speed control plus floating dump changes them to 5 forward with the flag
            // off, and 8 in reverse.
            PlayerLoop.RunFrame(0.1f);
            Assert.Equal((10f, true, 0f), (physics.forwardSpeedLimitKph, physics.forwardSpeedLimit, physics.reverseSpeedLimitKph));
            limiter.IsSpeedControlEnabled = true;
            vehicle.GetInteriorComponent<IDumper>().SetFloatingDump(true);
            PlayerLoop.RunFrame(0.1f);
            Assert.Equal((5f, false, 8f), (physics.forwardSpeedLimitKph, physics.forwardSpeedLimit, physics.reverseSpeedLimitKph));
        }

        [Fact]
        public void StabilizersMoveOnlyWithTheEngineWorking()
        {
            var physics = Scene.Bulldozer();
            var vehicle = Vehicle.Create(physics);
            var stabilizers = vehicle.GetInteriorComponent<IStabilizers>();
            var control = physics.GetComponent<StabilizersControl>();

            // Inputs are dropped until the engine starts.
            stabilizers.SetLeftInput(1f);
            Assert.Equal(0f, control.leftInput);
            Scene.StartEngine(physics, true);
            stabilizers.SetLeftInput(1f);
            stabilizers.SetRightInput(-1f);
            Assert.Equal((1f, -1f), (control.leftInput, control.rightInput));
            Assert.True(stabilizers.IsMoving());
            // With leftPosition at 1, IsMoving turns false even though the right input is still
            // -1.
            control.leftPosition = 1f;
            Assert.False(stabilizers.IsMoving());
        }

        [Fact]
        public void GrillDryerIsTheVehiclesOwnComponent()
        {
            var physics = Scene.Bulldozer();
            var dryer = Vehicle.Create(physics).GetInteriorComponent<IGrillDryControl>();

            // The dryer command reaches the GrillDryControl on the physics object.
            dryer.SetDryer(true);
            Assert.True(physics.GetComponent<GrillDryControl>().GrillsAreDrying());
        }

        [Fact]
        public void FilteredSignalEdgeFiresOnceHighAndAgainOnlyAfterStayingLow()
        {
            // In the first loop, 20 frames of 0.1 seconds are high except frame 12. The first 1.2
            // seconds high fire once, and the single 0.1 second low does not re-arm the edge. Then
            // 0.5 seconds low and 1.1 seconds high fire a second time, matching the 1 and 0.5
            // passed in.
            var edge = new FilteredSignalEdge(1f, 0.5f);
            int highs = 0;
            edge.OnHigh += () => highs++;

            for (int frame = 0; frame < 20; frame++) { PlayerLoop.RunFrame(0.1f); edge.Update(frame != 12); }
            Assert.Equal(1, highs);
            for (int frame = 0; frame < 5; frame++) { PlayerLoop.RunFrame(0.1f); edge.Update(false); }
            for (int frame = 0; frame < 11; frame++) { PlayerLoop.RunFrame(0.1f); edge.Update(true); }
            Assert.Equal(2, highs);
        }
    }
}
