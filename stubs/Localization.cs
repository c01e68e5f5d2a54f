// Stand-in for the localisation package (I2.Loc): reads the terms file shipped with the game
// (terms.csv: "Key,<language>" a header, then "term,text" a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[][] rows;

        static string[][] Rows => rows ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "terms.csv")).Select(l => l.Split(',', 2)).ToArray();

        public static string CurrentLanguage => Rows[0][1];

        public static string GetTranslation(string Term)
        {
            return Rows.Skip(1).FirstOrDefault(r => r[0] == Term)?[1];
        }
    }
}
