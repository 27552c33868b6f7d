namespace Utilities.JSONParser
{
    /// <summary>
    /// Reads the application's JSON data files.
    /// </summary>
    public class JSONParserEngine
    {
    }
}
