/*
 * Mirrors a 16-byte native exception_ptr and hands its destruction to
 * Module1.__ExceptionPtrDestroy.
 */
#pragma warning disable 282

namespace std
{
    using global::System;
    using global::System.Security;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.CompilerServices;

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal unsafe struct exception_ptr
        {
        /// <summary>
        /// Only eight bytes are declared here; the StructLayout Size pads the struct to the full
        /// 16.
        /// </summary>
        private System.Int64 _data;

        [SpecialName]
        public static void DestroyExceptionPtr(exception_ptr* ptr) { Module1.__ExceptionPtrDestroy(ptr); }
    }
}
