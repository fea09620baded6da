// Stand-in for the Unity engine's frame: Awake, OnEnable and Start once, then Update on each active, enabled
// MonoBehaviour, then the due Invoke calls. Tests and the example call it; the project's code never does.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<(MonoBehaviour target, MethodInfo method, float due)> invokes = new List<(MonoBehaviour, MethodInfo, float)>();

        internal static void Schedule(MonoBehaviour target, MethodInfo method, float due) => invokes.Add((target, method, due));

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = GameObject.All.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<MonoBehaviour>()).ToArray();
            // Awake, OnEnable and Start run together here for each behaviour on an active object,
            // disabled ones included; Unity skips OnEnable and Start on disabled components.
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.CallMessage("Awake");
                behaviour.CallMessage("OnEnable");
                behaviour.CallMessage("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b && b.enabled && b.gameObject.activeInHierarchy))
            {
                behaviour.CallMessage("Update");
            }
            foreach (var call in invokes.Where(c => c.due <= Time.time).ToArray())
            {
                invokes.Remove(call);
                if (call.target) call.method.Invoke(call.target, null);
            }
        }

        public static void Run(float seconds, float deltaTime = 0.1f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += deltaTime) RunFrame(deltaTime);
        }

        public static void Reset()
        {
            foreach (var go in GameObject.All.ToArray()) Object.DestroyImmediate(go);
            invokes.Clear();
            Networking.NetworkServer.Shutdown();
            Resources.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
        }
    }
}
