/*
 * Because of `Conditional`, the attribute is kept on the code that uses it only when
 * `FEATURE_READYTORUN` is defined.
 */
using System;
using System.Diagnostics;

namespace BaseLibrary
{
	[Conditional("FEATURE_READYTORUN")]
	[AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Constructor | System.AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    internal sealed class NonVersionableAttribute : Attribute
    {
        public NonVersionableAttribute() { }
    }
}
