/*
 * Starts and stops coroutines grouped by owner, where each yielded float is a resume time.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    public interface ICoroutineService
    {
        void StartCoroutine(object owner, IEnumerator<float> coroutine);
        void StopAllCoroutines(object owner);
    }
}
