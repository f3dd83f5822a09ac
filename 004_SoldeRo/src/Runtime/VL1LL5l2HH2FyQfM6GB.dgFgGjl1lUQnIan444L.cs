/*
 * Holds the hook that the sample classes' static constructors call first. Initialize has an empty
 * body, and each new instance is passed to InitializeInstance.
 */
using System.Runtime.CompilerServices;

namespace SoldeRo.Runtime
{
    internal partial class RuntimeInitializer
    {
        private static bool initialized;

        /// <summary>
        /// NoInlining keeps each call a real call, even though the body is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RuntimeInitializer()
        {
            RuntimeInitializer.InitializeInstance(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RuntimeInitializer()
        {
        }
    }
}
