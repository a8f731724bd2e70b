/*
 * Builds a PreDokument from a DataTable laid out as a fixed-position sheet. Header cells at set
 * rows and columns give the external number, issue date, due date and client NIP, and item rows
 * start at row 7. Each item row becomes a PreTowar wrapped in a PrePozycja, read at column offsets
 * from startId. Reading stops at the first row whose first cell is blank or past the table's end.
 */
using zenrilor.PreEncjeERP;
using System;
using System.Data;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {
        public static PreDokument ConvertBrw(DataTable dTable)
        {
            PreDokument docNew = new PreDokument();

            docNew.NumerZewnetrzny = dTable.Rows[0][2].ToString();

            string dataWystawienia = dTable.Rows[1][0].ToString();
            // Value needs a non-null date here, while the due date below is kept as returned.
            docNew.DataUtworzenia = Funkcje.PobierzDate(dataWystawienia).Value;

            string terminPlatnosci = dTable.Rows[1][2].ToString();
            docNew.TerminPlatnosci = Funkcje.PobierzDate(terminPlatnosci);


            // A null due date makes this comparison false, so no payment kind is set.
            if (docNew.DataUtworzenia < docNew.TerminPlatnosci)
            {
                docNew.RodzajPlatnosci = "Kredyt kupiecki";
            }

            docNew.Klient = new PreKlient()
            {
                NIP = dTable.Rows[3][3].ToString(),
            };

            int rowId = 7;
            string valueToNextIteration = dTable.Rows[rowId][0].ToString();
            int startId = 1;

            // The header row sits just above the first item row; when its column 1 reads "indeks
            // marketingowy" in any case, every item column shifts right by one.
            if (dTable.Rows[rowId - 1][startId].ToString().ToLower() == "indeks marketingowy".ToLower())
                startId++;

            while (!string.IsNullOrWhiteSpace(valueToNextIteration))
            {

                string tworca = dTable.Rows[rowId][startId].ToString();
                string nazwa = dTable.Rows[rowId][startId + 1].ToString();

                // The suffix must start at index 2 or later. For tworca "AB12-KPL03", index 4
                // gives symbol "AB12" and removes "-KPL03" and "KPL03" from the name in any case.
                if (tworca.ToUpper().IndexOf("-KPL") > 1)
                {
                    try
                    {
                        int indexOfTworca = tworca.ToUpper().IndexOf("-KPL");
                        string przyrostek = tworca.Substring(indexOfTworca + 1);
                        string przyrostekZMyslnikiem = tworca.Substring(indexOfTworca);
                        tworca = tworca.Substring(0, indexOfTworca);
                        nazwa = nazwa.Replace(przyrostekZMyslnikiem, "").Replace(przyrostekZMyslnikiem.ToUpper(), "").Replace(przyrostekZMyslnikiem.ToLower(), "");
                        nazwa = nazwa.Replace(przyrostek, "").Replace(przyrostek.ToUpper(), "").Replace(przyrostek.ToLower(), "");
                        nazwa = nazwa.Replace("KPL01", "").Replace("KPL02", "").Replace("KPL03", "").Replace("KPL04", "").Replace("KPL05", "");
                        nazwa = nazwa.Replace("  ", " ");
                    }
                    catch (Exception) { }
                }

                PreTowar towar = new PreTowar();
                towar.Symbol = tworca;
                towar.SymbolDostawcy = tworca;
                towar.Nazwa = nazwa;
                towar.Opis = nazwa;
                towar.JM = dTable.Rows[rowId][startId + 4].ToString();
                // Column startId+8 feeds both net prices, so before and after discount are equal.
                towar.DodajCeneTowaru(dTable.Rows[rowId][startId + 8].ToString(), zenrilor.PreEncjeERP.ERodzajCenyTowaru.SprzedazyNetto);
                towar.Vat = dTable.Rows[rowId][startId + 10].ToString();
                towar.KodKreskowy = dTable.Rows[rowId][startId + 13].ToString();

                docNew.Produkty.Add(new PrePozycja()
                {
                    Towar = towar,
                    CenaNettoPrzedRabatem = PobierzDecimal(dTable.Rows[rowId][startId + 8].ToString(), null),
                    CenaNettoPoRabacie = PobierzDecimal(dTable.Rows[rowId][startId + 8].ToString(), null),
                    Ilosc = PobierzDecimal(dTable.Rows[rowId][startId + 5].ToString(), null),
                    Vat = PobierzDecimal(dTable.Rows[rowId][startId + 10].ToString(), null)
                });

                // Indexing past the last row throws, and the catch ends the loop by nulling the
                // value.
                try
                {
                    rowId = rowId + 1;
                    valueToNextIteration = dTable.Rows[rowId][0]?.ToString()?.Replace(" ", "");
                }
                catch { valueToNextIteration = null; }
            }



            return docNew;
        }
    }
}
