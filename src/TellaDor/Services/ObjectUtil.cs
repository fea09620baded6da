/*
 * Null checks that also treat destroyed Unity objects as null, through UnityEngine.Object's
 * overloaded bool conversion.
 */
namespace TellaDor.Services
{
    public static class ObjectUtil
    {
        public static bool IsNull(object obj)
        {
            return obj == null || (obj is UnityEngine.Object unityObject && !unityObject);
        }

        public static bool IsNotNull(object obj)
        {
            return !IsNull(obj);
        }
    }
}
