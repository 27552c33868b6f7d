/*
 * Declares the COM element interface with only innerHTML, so code can read or replace an element's
 * HTML markup. The interface is matched by its GUID like the document interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        [DispId(-2147417086)]
        string innerHTML
        {
            // Both accessors marshal the text as a BSTR, the COM string type, and the setter
            // passes its value in only.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147417086)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147417086)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
