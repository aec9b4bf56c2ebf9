namespace LanriRen.QUALARO.Shared
{
    public static class TranslationExtensions
    {
        /// <summary>
        /// Translates the string as a key through the application's translation engine.
        /// </summary>
        public static string Translate(this string key)
        {
            return Translation.Translation.Engine.TranslateString(key);
        }
    }
}
