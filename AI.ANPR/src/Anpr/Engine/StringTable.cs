namespace Anpr.Engine
{
    /// <summary>
    /// Stand-in for the engine's hidden string table. The text behind each id is not part of this
    /// source, so every id gives a fixed token made from the id alone, the same on every call.
    /// What only passes a string on works with the token; what needs the hidden text does not.
    /// </summary>
    internal static class StringTable
    {
        public static string Get(int id)
        {
            return "s" + id;
        }

        public static string abn(int id)
        {
            return Get(id);
        }
    }
}
