// Stand-in for the C++ runtime that the module calls: operator new, sized delete, delete[] and the
// exception_ptr destructor. It is not the runtime; it hands on to Marshal's unmanaged heap.
using System;
using System.Runtime.InteropServices;

internal static unsafe partial class Module1
{
    /// <summary>
    /// operator new: allocates size bytes of unmanaged memory.
    /// </summary>
    public static void* @new(ulong size)
    {
        return Marshal.AllocHGlobal((IntPtr)size).ToPointer();
    }

    /// <summary>
    /// Sized operator delete; a null pointer is left alone.
    /// </summary>
    public static void delete(void* ptr, ulong size)
    {
        Marshal.FreeHGlobal((IntPtr)ptr);
    }

    /// <summary>
    /// operator delete[]; a null pointer is left alone.
    /// </summary>
    public static void deleteArray(void* ptr)
    {
        Marshal.FreeHGlobal((IntPtr)ptr);
    }

    /// <summary>
    /// The exception_ptr destructor: clears the pointer it is given.
    /// </summary>
    public static void __ExceptionPtrDestroy(std.exception_ptr* ptr)
    {
        *ptr = default(std.exception_ptr);
    }
}// Module1
