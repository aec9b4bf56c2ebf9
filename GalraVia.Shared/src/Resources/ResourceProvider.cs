/*
 * Resolves localized text from the Translation resources and adds a fallback for enum keys: when a
 * key such as "Ns.Color.Grey" has no entry, each other name of the same enum value is tried.
 * Export walks the German resource set. For each string key it writes a delete of the row with no
 * electronic type, then an insert that carries the German text and the English text found through
 * GetString.
 */
using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Shared.Resources
{
    public class ResourceProvider : ResourceManager, IStringProvider
    {
        public ResourceProvider()
            : base(typeof(Translation))
        { }

        /// <summary>
        /// An enum key ("Namespace.Type.Value") names one spelling of a value; a value with several
        /// spellings (aliases) finds its text under any of them.
        /// </summary>
        public override string GetString(string name, CultureInfo culture)
        {
            // The plain lookup runs first; the alias search happens only when the entry is missing
            // and the key contains a dot.
            string text = base.GetString(name, culture);
            int dot = name.LastIndexOf('.');
            if (text != null || dot < 0)
            {
                return text;
            }

            // Everything before the last dot must be the full name of an enum in this assembly;
            // for "Ns.Color.Grey" that is type "Ns.Color" and member "Grey".
            Type enumType = typeof(ResourceProvider).Assembly.GetType(name.Substring(0, dot));
            if (enumType == null || !enumType.IsEnum || !Enum.TryParse(enumType, name.Substring(dot + 1), out object value))
            {
                return null;
            }

            // If Gray and Grey both equal 1, a miss on "Ns.Color.Grey" returns the text stored
            // under "Ns.Color.Gray"; the first matching name that has text wins.
            foreach (string alias in Enum.GetNames(enumType))
            {
                if (value.Equals(Enum.Parse(enumType, alias)))
                {
                    text = base.GetString(enumType.FullName + "." + alias, culture);
                    if (text != null)
                    {
                        return text;
                    }
                }
            }

            return null;
        }

        public void Export()
        {
            var enumerator = InternalGetResourceSet(new CultureInfo("de-DE"), true, true).GetEnumerator();

            StringBuilder sb = new StringBuilder();
            while (enumerator.MoveNext())
            {
                if (enumerator.Value is string)
                {
                    string key = (string)enumerator.Key;
                    string name = (string)enumerator.Value;
                    // English goes through the override above, so the alias fallback applies to it
                    // too.
                    string nameEn = GetString(key, new CultureInfo("en-GB"));

                    sb.AppendLine("DELETE FROM [CodeTranslation] WHERE [KEY] = '" + key.Replace("'", "''") + "' AND [ElectronicType_Id] IS NULL;");
                    sb.AppendLine("GO");
                    sb.Append("INSERT INTO[CodeTranslation] ");
                    sb.Append("([Key]");
                    sb.Append(",[TranslationDE]");
                    sb.Append(",[TranslationEN]");
                    sb.Append(",[TranslationFR]");
                    sb.Append(",[TranslationES]");
                    sb.Append(",[TranslationIT]");
                    sb.Append(",[ElectronicType_Id])");
                    sb.Append(" VALUES ");
                    // Single quotes are doubled for SQL string literals, so it's becomes 'it''s'.
                    sb.Append("('" + key.Replace("'", "''") + "'");
                    sb.Append(",'" + name.Replace("'", "''") + "'");
                    sb.Append(",'" + nameEn.Replace("'", "''") + "'");
                    // The French, Spanish and Italian columns receive the English text.
                    sb.Append(",'" + nameEn.Replace("'", "''") + "'");
                    sb.Append(",'" + nameEn.Replace("'", "''") + "'");
                    sb.Append(",'" + nameEn.Replace("'", "''") + "'");
                    sb.AppendLine(",NULL);");
                    sb.AppendLine("GO");

                }
            }

            File.WriteAllText(@"c:\temp\Propxdtranslation.sql", sb.ToString());
        }
    }
}
