using erpLinker_EDI_XML;
using System.Collections.Generic;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// One document read from a file: a row of the grid. Exactly one of PreDokument and EDocument
    /// is set, or neither when the file is not supported.
    /// </summary>
    public class DgvRow
    {
        public string NazwaPliku { get; set; }
        public string NumerDokumentu { get; set; }
        /// <summary>
        /// "Wczytano", "Nieobsługiwany", "Zapisano", "Błąd" or "Demo".
        /// </summary>
        public string Status { get; set; }
        public PreDokument PreDokument { get; set; }
        public EDocument EDocument { get; set; }
        public string FullSciezka { get; set; }
    }

    /// <summary>
    /// Reczny: the files picked in the dialog; Timer: every file of the automatic import folder.
    /// </summary>
    public enum ETrybImportu
    {
        Reczny,
        Timer
    }

    /// <summary>
    /// Display wrapper for the default document type combo box: the types ImportujFakture
    /// creates, the code default (8, purchase invoice) first so that index 0 matches it.
    /// </summary>
    public sealed class TypDokumentu
    {
        public static readonly TypDokumentu FakturaZakupu = new TypDokumentu("Faktura zakupu", ETypDokumentu_HandloMag.Faktura_VAT_Zakupu);
        public static readonly TypDokumentu PrzyjecieZewnetrzne = new TypDokumentu("Przyjęcie zewnętrzne", ETypDokumentu_HandloMag.Przyjecie_Zewnetrzne);
        public static readonly TypDokumentu ZwrotOdKlienta = new TypDokumentu("Zwrot od klienta", ETypDokumentu_HandloMag.Zwrot_Od_Klienta);
        public static readonly TypDokumentu ZamowienieDoDostawcy = new TypDokumentu("Zamówienie do dostawcy", ETypDokumentu_HandloMag.Zamowienie_Do_Dostawcy);
        public static readonly TypDokumentu FakturaSprzedazy = new TypDokumentu("Faktura sprzedaży", ETypDokumentu_HandloMag.Faktura_VAT_Sprzedazy);
        public static readonly TypDokumentu Paragon = new TypDokumentu("Paragon", ETypDokumentu_HandloMag.Paragon);
        public static readonly TypDokumentu ZamowienieOdKlienta = new TypDokumentu("Zamówienie od klienta", ETypDokumentu_HandloMag.Zamowienie_Od_Klienta);
        public static readonly TypDokumentu OfertaSprzedazy = new TypDokumentu("Oferta sprzedaży", ETypDokumentu_HandloMag.Oferta_Sprzedazy);
        public static readonly TypDokumentu WydanieZewnetrzne = new TypDokumentu("Wydanie zewnętrzne", ETypDokumentu_HandloMag.Wydanie_Zewnetrzne);
        public static readonly TypDokumentu ZwrotDoDostawcy = new TypDokumentu("Zwrot do dostawcy", ETypDokumentu_HandloMag.Zwrot_Do_Dostawcy);
        public static readonly TypDokumentu Rezerwacja = new TypDokumentu("Rezerwacja", ETypDokumentu_HandloMag.Rezerwacja);

        public string Nazwa { get; set; }
        public ETypDokumentu_HandloMag Typ { get; set; }

        public TypDokumentu(string nazwa, ETypDokumentu_HandloMag typ)
        {
            this.Nazwa = nazwa;
            this.Typ = typ;
        }

        public override string ToString() { return Nazwa; }

        public static List<TypDokumentu> Lista()
        {
            return new List<TypDokumentu>() { FakturaZakupu, PrzyjecieZewnetrzne, ZwrotOdKlienta, ZamowienieDoDostawcy, FakturaSprzedazy, Paragon, ZamowienieOdKlienta, OfertaSprzedazy, WydanieZewnetrzne, ZwrotDoDostawcy, Rezerwacja };
        }
    }
}
