/*
 * Converts integer metadata tokens into runtime type and field handles that belong to the module
 * holding this class. The static constructor finds that module once, through small wrapper
 * methods, and caches its ModuleHandle, and both resolve methods then read the cached handle.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SoldeRo.Runtime
{
    internal partial class MetadataTokenResolver
    {
        /// <summary>
        /// Only the static constructor sets this, and it finishes before either resolve method can
        /// read the field.
        /// </summary>
        internal static ModuleHandle moduleHandle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle ResolveTypeHandle(int token)
        {
            // The token has to refer to a type in the cached module. Field tokens go through
            // ResolveFieldHandle.
            return MetadataTokenResolver.moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeFieldHandle ResolveFieldHandle(int token)
        {
            return MetadataTokenResolver.moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MetadataTokenResolver()
        {
            MetadataTokenResolver.InitializeInstance(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MetadataTokenResolver()
        {
            // The chain runs from type handle to Type, then to its Assembly, then to GetModules as
            // an object array, then to element [0], then to that module's ModuleHandle. In a
            // single-module assembly, [0] is that one module.
            MetadataTokenResolver.moduleHandle = MetadataTokenResolver.GetModuleHandle(((object[])MetadataTokenResolver.GetModules(MetadataTokenResolver.GetTypeFromHandle(typeof(MetadataTokenResolver).TypeHandle).Assembly))[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnTrue()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnFalse()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetModules(object assembly)
        {
            // Returns a Module[] typed as object. The caller casts it back to object[], which
            // array covariance allows.
            return ((Assembly)assembly).GetModules();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ModuleHandle GetModuleHandle(object module)
        {
            return ((Module)module).ModuleHandle;
        }
    }
}
