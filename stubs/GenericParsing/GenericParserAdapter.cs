// Stand-in for the GenericParsing package (GenericParserAdapter), which no package registry serves.
// It holds only the members MainWindow.GetDataTableFromCsv calls, written from that caller.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace GenericParsing
{
    /// <summary>
    /// Reads a delimited text file into a DataTable of strings. A field that starts with the text
    /// qualifier may hold the delimiter, line breaks and doubled qualifiers (read as one). Without
    /// a header row the columns are named Column1, Column2 and so on, and every line is a data row.
    /// Rows shorter than the widest one are padded with DBNull, which prints as "".
    /// </summary>
    public class GenericParserAdapter : IDisposable
    {
        private string sciezka;
        private Encoding kodowanie;

        public GenericParserAdapter(string path) { SetDataSource(path, Encoding.UTF8); }

        /// <summary>Kept for the caller; the whole file is read at once.</summary>
        public int MaxBufferSize { get; set; }

        /// <summary>Most data rows to read; 0 reads them all.</summary>
        public int MaxRows { get; set; }

        public char ColumnDelimiter { get; set; } = ',';
        public char TextQualifier { get; set; } = '"';
        public bool FirstRowHasHeader { get; set; }

        public void SetDataSource(string path, Encoding enc)
        {
            sciezka = path;
            kodowanie = enc;
        }

        public DataTable GetDataTable()
        {
            string tekst = File.ReadAllText(sciezka, kodowanie);
            var wiersze = new List<string[]>();
            var wiersz = new List<string>();
            var pole = new StringBuilder();
            bool wKwalifikatorze = false, poleZaczete = false;
            for (int i = 0; i < tekst.Length; i++)
            {
                char c = tekst[i];
                if (wKwalifikatorze)
                {
                    if (c != TextQualifier) pole.Append(c);
                    else if (i + 1 < tekst.Length && tekst[i + 1] == TextQualifier) pole.Append(tekst[++i]);
                    else wKwalifikatorze = false;
                    continue;
                }
                if (c == TextQualifier && !poleZaczete) { wKwalifikatorze = poleZaczete = true; continue; }
                if (c != ColumnDelimiter && c != '\r' && c != '\n') { pole.Append(c); poleZaczete = true; continue; }

                wiersz.Add(pole.ToString());
                pole.Clear();
                poleZaczete = false;
                if (c == ColumnDelimiter) continue;
                if (c == '\r' && i + 1 < tekst.Length && tekst[i + 1] == '\n') i++;
                wiersze.Add(wiersz.ToArray());
                wiersz.Clear();
            }
            // The last line may end without a line break.
            if (poleZaczete || wiersz.Count > 0)
            {
                wiersz.Add(pole.ToString());
                wiersze.Add(wiersz.ToArray());
            }

            var dt = new DataTable();
            int szerokosc = 0;
            foreach (var w in wiersze) szerokosc = Math.Max(szerokosc, w.Length);
            bool naglowek = FirstRowHasHeader && wiersze.Count > 0;
            for (int k = 0; k < szerokosc; k++)
                dt.Columns.Add(naglowek && k < wiersze[0].Length ? wiersze[0][k] : "Column" + (k + 1));
            for (int r = naglowek ? 1 : 0; r < wiersze.Count && (MaxRows == 0 || dt.Rows.Count < MaxRows); r++)
                dt.Rows.Add(wiersze[r]);
            return dt;
        }

        public void Dispose() { }
    }
}
