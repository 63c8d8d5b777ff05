// Stands in for UnityEngine.Assertions.Assert: a failed check is logged as an assertion
// (Unity's default), not thrown.
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) => Check(condition, message ?? "Value was False");
        public static void IsFalse(bool condition, string message = null) => Check(!condition, message ?? "Value was True");
        public static void IsNull(Object value, string message = null) => Check(value == null, message ?? "Value was not Null");
        public static void IsNotNull(Object value, string message = null) => Check(value != null, message ?? "Value was Null");

        public static void AreEqual<T>(T expected, T actual, string message = null)
            => Check(EqualityComparer<T>.Default.Equals(expected, actual), message ?? "Values are not equal. Expected: " + expected + " == " + actual);

        public static void AreNotEqual<T>(T expected, T actual, string message = null)
            => Check(!EqualityComparer<T>.Default.Equals(expected, actual), message ?? "Values are equal: " + actual);

        static void Check(bool ok, string message)
        {
            if (!ok) Debug.Write(LogType.Assert, "Assertion failed. " + message);
        }
    }
}
