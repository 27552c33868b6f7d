/*
 * Declares a COM dispatch interface exposing an HTML element's className as a read/write string.
 */
namespace mshtml
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        /// <summary>
        /// Getter and setter share one DispId; values cross IDispatch marshaled as BSTR strings.
        /// </summary>
        [DispId(-2147417111)]
        string className
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147417111)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147417111)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
