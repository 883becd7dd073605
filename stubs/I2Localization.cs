// Stand-in for the localization package (I2.Loc.LocalizationManager): terms are read from
// I2Languages.csv (Key,English,French) beside the program.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static readonly string[][] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "I2Languages.csv"))
            .Select(line => line.Split(',')).ToArray();

        /// <summary>
        /// "French" when the machine's UI language is French, else "English".
        /// </summary>
        public static string CurrentLanguage { get; set; } =
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ? "French" : "English";

        /// <summary>
        /// The term's text in the current language; the term itself when it has none.
        /// </summary>
        public static string GetTranslation(string term)
        {
            int column = Array.IndexOf(rows[0], CurrentLanguage);
            string[] row = rows.Skip(1).FirstOrDefault(r => r[0] == term);
            return row != null && column > 0 && column < row.Length ? row[column] : term;
        }
    }
}
