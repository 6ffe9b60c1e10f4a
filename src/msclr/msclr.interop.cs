/*
 * Helpers that copy managed data into native memory and release it later. NativeBufferHandle and
 * UnicodeStringMarshaler each own one unmanaged allocation and free it on Dispose. marshal_context
 * collects such objects in a list and disposes them together.
 */
#pragma warning disable 282

namespace msclr {
    using global::System;

namespace interop {
    using global::System.Security;
    using global::System.Runtime.CompilerServices;
    using global::System.Threading;
    using global::System.Collections.Generic;

internal class context_node_base {
public context_node_base(){}
// Static Fields
public static global::System.Boolean _Needs_Context = true;
}// context_node_base

/// <summary>
/// Owns a native byte buffer and releases it through Module1.deleteArray on disposal.
/// </summary>
internal class NativeBufferHandle : context_node_base, global::System.IDisposable {
private unsafe global::System.SByte* _ptr;

private unsafe void DestroyBuffer() {Module1.deleteArray(_ptr);
// KeepAlive keeps this object reachable until the native free returns, so finalization cannot
// start mid-call.
global::System.GC.KeepAlive(this);}

private unsafe void FinalizeBuffer() {Module1.deleteArray(_ptr);
global::System.GC.KeepAlive(this);}

/// <summary>
/// Both paths hand the same pointer to Module1.deleteArray, so the buffer is released whether
/// disposal is explicit or comes from finalization.
/// </summary>
protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing) {if (disposing) {DestroyBuffer();
}else {FinalizeBuffer();
}
 GC.KeepAlive(this);}

public void Dispose() {Dispose(true);
global::System.GC.SuppressFinalize(this);
global::System.GC.KeepAlive(this);}
}// NativeBufferHandle

internal partial class UnicodeStringMarshaler : context_node_base, global::System.IDisposable {
private global::System.IntPtr _ip;

/// <summary>
/// Copies the string as null-terminated UTF-16 into unmanaged memory and writes its address into
/// the caller's slot; the address stays valid until this object is disposed.
/// </summary>
public unsafe UnicodeStringMarshaler(global::System.Char** _to_object, global::System.String _from_object) {_ip = global::System.Runtime.InteropServices.Marshal.StringToHGlobalUni(_from_object);
*( _to_object ) = (global::System.Char *)_ip.ToPointer();
global::System.GC.KeepAlive(this);}

private void FinalizeString() {DestroyString();
}

/// <summary>
/// Both branches call DestroyString, so explicit and finalizer-driven release behave the same.
/// </summary>
protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing) {if (disposing) {DestroyString();
}else {DestroyString();
}
 GC.KeepAlive(this);}

public void Dispose() {Dispose(true);
global::System.GC.SuppressFinalize(this);
global::System.GC.KeepAlive(this);}
}// UnicodeStringMarshaler

internal class marshal_context : global::System.IDisposable {
/// <summary>
/// Objects registered here are disposed together when the context is disposed.
/// </summary>
internal readonly global::System.Collections.Generic.LinkedList<global::System.Object> _clean_up_list = new global::System.Collections.Generic.LinkedList<global::System.Object>();

public marshal_context() { }

private void CleanUp() {global::System.IDisposable i;
global::System.Collections.Generic.LinkedList<global::System.Object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
// MoveNext is tried before the loop, so an empty list disposes nothing; items are visited first to
// last, and entries that are not IDisposable are skipped.
if (enumerator.MoveNext()) {do {i = enumerator.Current as global::System.IDisposable;
if (i != null) {i.Dispose();
}
 }
 while (enumerator.MoveNext());
 }
 }

/// <summary>
/// Dispose(false) releases nothing, and CleanUp does not clear the list, so items stay referenced
/// afterwards.
/// </summary>
protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing) {if (disposing) {CleanUp();
}
 }

public void Dispose() {Dispose(true);
global::System.GC.SuppressFinalize(this);
}
}// marshal_context
}// interop
}// msclr
