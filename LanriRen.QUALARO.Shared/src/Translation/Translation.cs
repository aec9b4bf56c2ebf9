namespace LanriRen.QUALARO.Shared.Translation
{
    /// <summary>
    /// Application-wide access to the translation engine. It starts as an engine without string
    /// sources (every key translates to itself) until the application sets one with its sources.
    /// </summary>
    public static class Translation
    {
        public static ITranslationEngine Engine { get; set; } = new TranslationEngine();
    }
}
