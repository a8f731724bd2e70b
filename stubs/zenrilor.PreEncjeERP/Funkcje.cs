// Replacement for the maker's document-model library (zenrilor.PreEncjeERP): helper functions the
// converters and the import call, written from their callers.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace zenrilor.PreEncjeERP
{
    public static class Funkcje
    {
        private static readonly string[] FormatyDat =
        {
            "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm:ss.fff",
            "dd.MM.yyyy", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm", "d.M.yyyy", "dd-MM-yyyy", "dd/MM/yyyy",
            "yyyy.MM.dd", "yyyyMMdd", "yyyy/MM/dd"
        };

        /// <summary>
        /// Country names as files give them (also in English), by the name the ERP uses.
        /// </summary>
        private static readonly Dictionary<string, string> Kraje = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Poland", "Polska" }, { "Germany", "Niemcy" }, { "Czech Republic", "Czechy" }, { "Czechia", "Czechy" },
            { "Slovakia", "Słowacja" }, { "France", "Francja" }, { "United Kingdom", "Wielka Brytania" },
            { "Netherlands", "Holandia" }, { "Italy", "Włochy" }, { "Spain", "Hiszpania" }, { "Lithuania", "Litwa" },
            { "Ukraine", "Ukraina" }, { "Belgium", "Belgia" }, { "Hungary", "Węgry" }
        };

        public static bool IsNotEmpty(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        /// <summary>
        /// Share of done in all as a percentage 0-100; 0 when there is nothing to do.
        /// </summary>
        public static int LiczProcent(int wykonane, int suma)
        {
            if (suma <= 0)
                return 0;
            return Math.Max(0, Math.Min(100, wykonane * 100 / suma));
        }

        /// <summary>
        /// Date from text in the usual layouts (ISO, Polish dd.MM.yyyy, with or without time);
        /// null when blank or not a date.
        /// </summary>
        public static DateTime? PobierzDate(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return null;
            s = s.Trim();
            if (DateTime.TryParseExact(s, FormatyDat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime data)
                || DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out data)
                || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
                return data;
            return null;
        }

        /// <summary>
        /// Number from text with a comma or dot decimal separator and spaces between thousands;
        /// when both separators appear, the last one is the decimal one. Null when blank or not a number.
        /// </summary>
        public static decimal? PobierzDecimal(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return null;
            s = s.Replace(" ", "").Replace("\u00A0", "").Trim();
            int przecinek = s.LastIndexOf(','), kropka = s.LastIndexOf('.');
            if (przecinek >= 0 && kropka >= 0)
                s = przecinek > kropka ? s.Replace(".", "") : s.Replace(",", "");
            s = s.Replace(",", ".");
            if (decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal liczba))
                return liczba;
            return null;
        }

        public static decimal PobierzDecimal_NotNull(string s)
        {
            return PobierzDecimal(s) ?? 0;
        }

        public static int? PobierzInt(string s)
        {
            if (int.TryParse(s?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int liczba))
                return liczba;
            return null;
        }

        /// <summary>
        /// Number shown for a document: the full number, else the external one, else "".
        /// </summary>
        public static string PobierzNumerDokumentu(string numerPelny, string numerZewnetrzny)
        {
            if (numerPelny.IsNotEmpty())
                return numerPelny;
            if (numerZewnetrzny.IsNotEmpty())
                return numerZewnetrzny;
            return "";
        }

        /// <summary>
        /// Polish country name for an English one; other text comes back unchanged.
        /// </summary>
        public static string PrzelumaczKraj(this string nazwa)
        {
            if (nazwa != null && Kraje.TryGetValue(nazwa.Trim(), out string polska))
                return polska;
            return nazwa;
        }
    }
}
