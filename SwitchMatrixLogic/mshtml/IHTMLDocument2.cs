/*
 * Declares the COM interop view of the MSHTML document interface, exposing only write, which
 * GetSubToolValues uses.
 */
namespace mshtml
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x41e)]
        void write([In] params object[] psarray);
    }
}
