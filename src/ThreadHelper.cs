namespace OblaLio
{
    public static class ThreadHelper
    {
        /// <summary>
        /// The lock taken on a shared object around work that must not interleave.
        /// </summary>
        public static class Monitor
        {
            public static void Enter(object obj)
            {
                System.Threading.Monitor.Enter(obj);
            }

            public static void Exit(object obj)
            {
                System.Threading.Monitor.Exit(obj);
            }
        }
    }
}
