/*
 * Mirrors a PreDokument XML tree for XmlSerializer: the document with its Klient and AdresGlowny,
 * and the Produkty lines with their Towar. Only PrePozycja carries a property attribute, so every
 * other property reads the element of its own name, and renaming a property changes what it reads.
 * Values are strings except four flags. An empty element gives an empty string, a missing one
 * gives null, and unmapped elements are skipped.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.PreDokumentStr
{
    /// <summary>
    /// The string-only form of zenrilor's PreDokument: the same element names, but dates and
    /// amounts are text, so a file the typed class rejects for a value format still loads. Only
    /// the yes/no flags stay typed.
    /// </summary>
    [XmlRoot(ElementName = "PreDokument")]
    public class PreDokument
    {
        /// <summary>
        /// Dates here are plain text in whatever form the file wrote; no date format is checked
        /// while loading.
        /// </summary>
        public string DataDostawy { get; set; }
        public string DataOtrzymania { get; set; }
        public string DataUtworzenia { get; set; }
        public string InformacjeDodatkowe { get; set; }
        public string Kategoria { get; set; }
        /// <summary>
        /// Read as an XML boolean, where only true, false, 1 or 0 are accepted and case matters.
        /// True or an empty element fails the whole load, while a missing element leaves null.
        /// </summary>
        public bool? LiczonyOdNetto { get; set; }
        public string Magazyn { get; set; }
        public string MagazynDo { get; set; }
        /// <summary>
        /// Same rules as LiczonyOdNetto.
        /// </summary>
        public bool? MetodaKasowa { get; set; }
        public string Numer { get; set; }
        public string NumerPelny { get; set; }
        public string NumerZewnetrzny { get; set; }
        public string NumerZewnetrzny2 { get; set; }
        public string PanstwoKonsumenta { get; set; }
        public string PanstwoRozpoczeciaWysylki { get; set; }
        public string Podtytul { get; set; }
        public bool? PodzielonaPlatnosc { get; set; }
        public string RodzajPlatnosci { get; set; }
        public string StatusDokumentuWERP { get; set; }
        public string TerminPlatnosci { get; set; }
        public string TerminRealizacji { get; set; }
        /// <summary>
        /// Same rules as LiczonyOdNetto. The UslugaTransportu texts below are separate elements and
        /// load even when this flag is null.
        /// </summary>
        public bool? UslugaTransportu { get; set; }
        public string UslugaTransportuStawkaVat { get; set; }
        public string UslugaTransportuUwagi { get; set; }
        public string UslugaTransportuCenaNetto { get; set; }
        public string UslugaTransportuCenaBrutto { get; set; }
        public string Uwagi { get; set; }
        public string Waluta { get; set; }
        /// <summary>
        /// Totals are text, so both a comma and a dot separator load; converting them is left to
        /// the code that reads this object.
        /// </summary>
        public string WartoscBrutto { get; set; }
        public string WartoscNetto { get; set; }
        public string WartoscPoRabacieBrutto { get; set; }
        public string WartoscPoRabacieNetto { get; set; }
        public string WartoscWplacona { get; set; }
        public string TypDokumentu { get; set; }
        public string RodzajTransakcjiVAT { get; set; }
        /// <summary>
        /// The element is named Klient; the class name PreKlient is never matched against the XML.
        /// </summary>
        public PreKlient Klient { get; set; }
        /// <summary>
        /// Produkty is a wrapper element whose PrePozycja children form the lines.
        /// </summary>
        public Produkty Produkty { get; set; }
    }

    public class PreKlient
    {
        public string Nazwa { get; set; }
        public string NIP { get; set; }
        public string Symbol { get; set; }
        public string Email { get; set; }
        public string NazwaPelna { get; set; }
        public string NIPUE { get; set; }
        public string NrRachunku { get; set; }
        public string OsobaImie { get; set; }
        public string OsobaNazwisko { get; set; }
        public string Telefon { get; set; }
        public string REGON { get; set; }
        /// <summary>
        /// Element AdresGlowny, read with the PreAdres shape; an absent element gives null.
        /// </summary>
        public PreAdres AdresGlowny { get; set; }
    }

    public class PreAdres
    {
        public string Kod { get; set; }
        public string Miasto { get; set; }
        public string Nazwa { get; set; }
        public string Panstwo { get; set; }
        public string Ulica { get; set; }
        public string Powiat { get; set; }
        public string Telefon { get; set; }
        public string Wojewodztwo { get; set; }
    }

    /// <summary>
    /// The typed class writes its product list as Produkty holding one PrePozycja element per line.
    /// </summary>
    public class Produkty
    {
        /// <summary>
        /// Without this attribute, a List would expect a PrePozycja wrapper holding PrePozycja
        /// items. With it, the items sit directly under Produkty, one entry each in file order.
        /// </summary>
        [XmlElement(ElementName = "PrePozycja")]
        public List<PrePozycja> PrePozycja { get; set; }
    }

    public class PrePozycja
    {
        public string CenaBruttoPoRabacie { get; set; }
        public string CenaBruttoPrzedRabatem { get; set; }
        public string CenaNettoPoRabacie { get; set; }
        public string CenaNettoPrzedRabatem { get; set; }
        /// <summary>
        /// Kept as text like every value of the line, so a line loads even when a value has an
        /// unusual format.
        /// </summary>
        public string Ilosc { get; set; }
        public string JM { get; set; }
        public string KodDostawy { get; set; }
        public string OpisPozycji { get; set; }
        public string Vat { get; set; }
        public string VatSymbol { get; set; }
        public string WartoscCalejPozycjiBrutto { get; set; }
        public string WartoscCalejPozycjiBruttoZRabatem { get; set; }
        public string WartoscCalejPozycjiNetto { get; set; }
        public string WartoscCalejPozycjiNettoZRabatem { get; set; }
        /// <summary>
        /// Element Towar, read with the PreTowar shape; a line without it leaves null.
        /// </summary>
        public PreTowar Towar { get; set; }
    }

    public class PreTowar
    {
        public string AdresWWW { get; set; }
        public string CenaBrutto { get; set; }
        public string CenaNetto { get; set; }
        public string CenaKartotekowaNetto { get; set; }
        public string Dlugosc { get; set; }
        public string JM { get; set; }
        public string KodCN { get; set; }
        public string KodGTU { get; set; }
        public string KodKreskowy { get; set; }
        public string Nazwa { get; set; }
        public string NazwaDostawcy { get; set; }
        public string NazwaProducenta { get; set; }
        public string Opis { get; set; }
        public string OpisPelny { get; set; }
        public string PKWiU { get; set; }
        public string PoleIdentyfikacyjne { get; set; }
        public string PoleWlasne { get; set; }
        public string Rodzaj { get; set; }
        public string Symbol { get; set; }
        public string SymbolDostawcy { get; set; }
        public string Uwagi { get; set; }
        public string SymbolProducenta { get; set; }
        public string Vat { get; set; }
        public string Szerokosc { get; set; }
        public string Waga { get; set; }
        public string Wysokosc { get; set; }
        public string SymboleSkladnikow { get; set; }
    }
}
