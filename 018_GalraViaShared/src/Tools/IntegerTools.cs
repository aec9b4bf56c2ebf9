namespace GalraVia.Shared.Tools
{
    public static class IntegerTools
    {
        /// <summary>
        /// Maps a missing value to 0, so null and an actual 0 are indistinguishable afterwards.
        /// </summary>
        public static int ToInt(this int? item)
        {
            if (item.HasValue)
            {
                return item.Value;
            }

            return 0;
        }
    }
}
