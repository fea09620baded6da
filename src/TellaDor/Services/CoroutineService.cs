/*
 * Runs coroutines whose yielded float is the absolute time to resume at, as
 * CoroutineUtils.WaitForSeconds produces. The first step runs at once in StartCoroutine, and later
 * steps run from Update once Time.time reaches the last yielded value. For example, a yield of
 * WaitForSeconds(2) at t=5 gives 7, and the coroutine resumes on the first Update where Time.time
 * is at least 7.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    public class CoroutineService : MonoBehaviour, ICoroutineService
    {
        private readonly List<(object owner, IEnumerator<float> coroutine)> _coroutines = new List<(object, IEnumerator<float>)>();

        public void StartCoroutine(object owner, IEnumerator<float> coroutine)
        {
            // A coroutine that finishes on its first step is never stored.
            if (coroutine.MoveNext()) _coroutines.Add((owner, coroutine));
        }

        public void StopAllCoroutines(object owner)
        {
            // Owners are compared by reference, and every coroutine of that owner is dropped.
            _coroutines.RemoveAll(running => running.owner == owner);
        }

        private void Update()
        {
            // The loop walks a copy of the list, so finished entries can be removed inside it.
            foreach (var running in _coroutines.ToArray())
            {
                if (Time.time >= running.coroutine.Current && !running.coroutine.MoveNext()) _coroutines.Remove(running);
            }
        }
    }
}
