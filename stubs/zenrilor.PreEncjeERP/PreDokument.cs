// Replacement for the maker's document-model library (zenrilor.PreEncjeERP), written from the
// project's callers: the document read from a file, its client, products and positions.
// XML-serializable: MainWindow reads a PreDokument straight from a file.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace zenrilor.PreEncjeERP
{
    /// <summary>
    /// A document read from a file, ready to be written into the ERP.
    /// </summary>
    public class PreDokument
    {
        public PreDokument()
        {
            Produkty = new List<PrePozycja>();
        }

        public List<PrePozycja> Produkty { get; set; }
        public PreKlient Klient { get; set; }
        public PreAdres AdresDostawy { get; set; }

        /// <summary>
        /// Null means the type chosen in the settings (Ustawienia.DomyslnyTypDokumentu).
        /// </summary>
        public ETypDokumentu_HandloMag? TypDokumentu { get; set; }

        public DateTime DataUtworzenia { get; set; }
        public DateTime? DataDostawy { get; set; }
        public DateTime? DataOtrzymania { get; set; }
        public DateTime? TerminPlatnosci { get; set; }
        public DateTime? TerminRealizacji { get; set; }

        public int? Numer { get; set; }
        public string NumerPelny { get; set; }
        public string NumerZewnetrzny { get; set; }
        public string NumerZewnetrzny2 { get; set; }

        /// <summary>
        /// The number written to the ERP document's external number and compared by the duplicate
        /// check: the external number when given, else the full number.
        /// </summary>
        [XmlIgnore]
        public string PodajNumer
        {
            get { return !string.IsNullOrWhiteSpace(NumerZewnetrzny) ? NumerZewnetrzny : NumerPelny; }
        }

        public string RodzajPlatnosci { get; set; }
        public string Waluta { get; set; }
        public decimal? WalutaKurs { get; set; }

        public decimal WartoscPoRabacieBrutto { get; set; }
        public decimal WartoscPoRabacieNetto { get; set; }
        public decimal WartoscBrutto { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal WartoscWplacona { get; set; }

        public bool? MetodaKasowa { get; set; }
        public bool? PodzielonaPlatnosc { get; set; }
        public ERodzajTransakcjiVAT? RodzajTransakcjiVAT { get; set; }

        public string PanstwoRozpoczeciaWysylki { get; set; }
        public string PanstwoKonsumenta { get; set; }
        public string InformacjeDodatkowe { get; set; }

        public string Podtytul { get; set; }
        public string Kategoria { get; set; }
        public string Uwagi { get; set; }
        public string Magazyn { get; set; }
        public string MagazynDo { get; set; }

        /// <summary>
        /// Kept from the file; the ERP side follows Ustawienia.DokumentLiczonyOdNetto.
        /// </summary>
        public bool LiczonyOdNetto { get; set; } = true;

        public string StatusDokumentuWERP { get; set; }
        public bool? UslugaTransportu { get; set; }
        public string UslugaTransportuStawkaVat { get; set; }
        public string UslugaTransportuUwagi { get; set; }
        public decimal? UslugaTransportuCenaNetto { get; set; }
        public decimal? UslugaTransportuCenaBrutto { get; set; }
    }

    /// <summary>
    /// One line of a document. Prices and the value after discount default to -1, which the ERP
    /// side reads as "not given".
    /// </summary>
    public class PrePozycja
    {
        public PreTowar Towar { get; set; }
        public decimal Ilosc { get; set; }
        public string JM { get; set; }
        public decimal? Vat { get; set; }
        public string VatSymbol { get; set; }
        public decimal CenaNettoPrzedRabatem { get; set; } = -1;
        public decimal CenaNettoPoRabacie { get; set; } = -1;
        public decimal CenaBruttoPrzedRabatem { get; set; } = -1;
        public decimal CenaBruttoPoRabacie { get; set; } = -1;
        public decimal WartoscCalejPozycjiNettoZRabatem { get; set; } = -1;
        public decimal WartoscCalejPozycjiNetto { get; set; }
        public decimal WartoscCalejPozycjiBruttoZRabatem { get; set; }
        public decimal WartoscCalejPozycjiBrutto { get; set; }
        public string OpisPozycji { get; set; }
        public string KodDostawy { get; set; }
    }

    /// <summary>
    /// A product as the file describes it.
    /// </summary>
    public class PreTowar
    {
        public enum ERodzajTowaru
        {
            Towar = 0,
            Usługa = 1
        }

        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string Opis { get; set; }
        public string OpisPelny { get; set; }
        public string Uwagi { get; set; }
        public string SymbolDostawcy { get; set; }
        public string SymbolProducenta { get; set; }
        public string KodKreskowy { get; set; }
        public string PoleWlasne { get; set; }
        public string PoleIdentyfikacyjne { get; set; }
        public string JM { get; set; }
        public string Vat { get; set; }
        public string KodCN { get; set; }
        public string PKWiU { get; set; }
        public string KodGTU { get; set; }
        public string AdresWWW { get; set; }
        public string NazwaDostawcy { get; set; }
        public string NazwaProducenta { get; set; }
        public string SymboleSkladnikow { get; set; }
        public decimal CenaKartotekowaNetto { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public decimal Dlugosc { get; set; }
        public decimal Szerokosc { get; set; }
        public decimal Waga { get; set; }
        public decimal Wysokosc { get; set; }
        public ERodzajTowaru Rodzaj { get; set; }

        /// <summary>
        /// Prices by kind, as read from the file.
        /// </summary>
        public List<CenaTowaru> Ceny { get; set; } = new List<CenaTowaru>();

        /// <summary>
        /// Stores the price text of the given kind; text that is not a number is kept as null.
        /// </summary>
        public void DodajCeneTowaru(string cena, ERodzajCenyTowaru rodzaj)
        {
            Ceny.Add(new CenaTowaru { Rodzaj = rodzaj, Cena = Funkcje.PobierzDecimal(cena) });
        }
    }

    public class CenaTowaru
    {
        public ERodzajCenyTowaru Rodzaj { get; set; }
        public decimal? Cena { get; set; }
    }

    /// <summary>
    /// A contractor (the file's client: usually the seller, for a purchase document).
    /// </summary>
    public class PreKlient
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string NazwaPelna { get; set; }
        public string NIP { get; set; }
        public string NIPUE { get; set; }
        public string REGON { get; set; }
        public string Email { get; set; }
        public string Telefon { get; set; }
        public string NrRachunku { get; set; }
        public string OsobaImie { get; set; }
        public string OsobaNazwisko { get; set; }
        public PreAdres AdresGlowny { get; set; }

        /// <summary>
        /// NIP digits only: spaces, dashes and a leading country prefix removed.
        /// </summary>
        [XmlIgnore]
        public string NipCzysty
        {
            get
            {
                if (string.IsNullOrWhiteSpace(NIP))
                    return null;
                string nip = NIP.Replace(" ", "").Replace("-", "").Trim();
                int i = 0;
                while (i < nip.Length && char.IsLetter(nip[i]))
                    i++;
                return nip.Substring(i);
            }
        }
    }

    public class PreAdres
    {
        public string Nazwa { get; set; }
        public string Ulica { get; set; }
        public string Kod { get; set; }
        public string Miasto { get; set; }
        public string Panstwo { get; set; }
        public string Powiat { get; set; }
        public string Wojewodztwo { get; set; }
        public string Telefon { get; set; }
    }

    /// <summary>
    /// A log line or a progress report passed from the import to the window.
    /// </summary>
    public class WiadomoscLoga
    {
        public WiadomoscLoga(string wiadomosc) : this(wiadomosc, ERodzajInfo.Informacja) { }

        public WiadomoscLoga(string wiadomosc, ERodzajInfo rodzaj)
        {
            Wiadomosc = wiadomosc;
            RodzajInfo = rodzaj;
        }

        /// <summary>
        /// Progress only: no message, so nothing is logged.
        /// </summary>
        public WiadomoscLoga(int wykonanaOperacja, int sumaOperacji, string opisPrac)
        {
            WykonanaOperacja = wykonanaOperacja;
            SumaOperacji = sumaOperacji;
            OpisPrac = opisPrac;
        }

        public string Wiadomosc { get; set; }
        public ERodzajInfo RodzajInfo { get; set; }
        public DateTime Czas { get; set; } = DateTime.Now;
        public string OpisPrac { get; set; }
        public int WykonanaOperacja { get; set; }
        public int SumaOperacji { get; set; }
    }
}
