namespace DorreMex.Framework
{
    /// <summary>
    /// Logging shim for the framework; forwards to UnityEngine.Debug.
    /// </summary>
    public static class Debug
    {
        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        /// <summary>
        /// Joins the parts into one message.
        /// </summary>
        public static void LogErrorCat(params object[] parts)
        {
            UnityEngine.Debug.LogError(string.Concat(parts));
        }
    }
}
