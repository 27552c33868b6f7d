/*
 * Declares COM interop types for an HTML document: an interface to find elements by id and to
 * focus, plus its COM class.
 */
namespace mshtml
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// CoClass makes new HTMLDocument() create HTMLDocumentClass and return this interface.
    /// </summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CoClass(typeof(HTMLDocumentClass))]
    public interface HTMLDocument
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x440)]
        IHTMLElement getElementById([In, MarshalAs(UnmanagedType.BStr)] string v);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x441)]
        void focus();
    }

    [ComImport, Guid("25336920-03F9-11CF-8FD0-00AA00686F13"), ClassInterface(ClassInterfaceType.None)]
    public class HTMLDocumentClass
    {
    }
}
