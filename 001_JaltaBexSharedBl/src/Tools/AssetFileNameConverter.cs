namespace JaltaBex.Shared.Bl.Tools
{
    public static class AssetFileNameConverter
    {
        /// <summary>
        /// A bundled file name keeps its folders as "`", as Bundler writes them; this gives them
        /// back with the separator.
        /// </summary>
        public static string Decode(string fileName, string separator)
        {
            return fileName.Replace("`", separator);
        }
    }
}
