/*
 * Declares an empty COM interop interface identified only by its GUID.
 */
namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
    public interface IHTMLDocument
    {
    }
}
