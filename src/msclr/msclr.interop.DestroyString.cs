namespace msclr {
namespace interop {

internal partial class UnicodeStringMarshaler {
/// <summary>
/// Frees the buffer that the constructor got from StringToHGlobalUni; a zero pointer is left alone.
/// </summary>
private void DestroyString() {global::System.Runtime.InteropServices.Marshal.FreeHGlobal(_ip);
global::System.GC.KeepAlive(this);}
}// UnicodeStringMarshaler
}// interop
}// msclr
