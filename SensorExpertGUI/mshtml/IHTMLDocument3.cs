/*
 * Declares the COM document interface through which managed code reaches a page's root element.
 * The GUID identifies the interface, and TypeIdentifier lets the runtime treat it as the same type
 * as other declarations of that GUID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F485-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument3
    {
        /// <summary>
        /// The dispatch ID must match the COM interface's member for late-bound calls to reach
        /// documentElement.
        /// </summary>
        [DispId(1075)]
        IHTMLElement documentElement
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1075)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
