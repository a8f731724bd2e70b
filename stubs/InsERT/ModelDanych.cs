// Stand-in for the ERP's SDK (InsERT.*), a host program that cannot be had here; not a rebuild.
// The stored rows (entities) and the in-memory tables that hold them. Strings the callers search
// in are "" rather than null, as a database column would simply not match.
using System;
using System.Collections.Generic;
using System.Linq;

namespace InsERT.Moria.ModelDanych
{
    /// <summary>
    /// A stored row; its table gives it the next Id when it is first saved.
    /// </summary>
    public class Encja
    {
        public int Id { get; internal set; }

        internal virtual void PoZapisie()
        {
        }
    }

    /// <summary>
    /// One table of the in-memory database; the UI and the import thread use it one at a time.
    /// </summary>
    public class Tabela<T> where T : Encja
    {
        readonly List<T> wiersze = new List<T>();

        /// <summary>What is stored now.</summary>
        public IQueryable<T> Wszystkie()
        {
            lock (wiersze)
                return wiersze.ToList().AsQueryable();
        }

        internal void Zapisz(params T[] encje)
        {
            lock (wiersze)
                foreach (var encja in encje)
                {
                    if (encja.Id == 0)
                    {
                        encja.Id = wiersze.Count + 1;
                        wiersze.Add(encja);
                    }
                    encja.PoZapisie();
                }
        }
    }

    #region Podmioty
    public class Podmiot : Encja
    {
        public Sygnatura Sygnatura { get; } = new Sygnatura();
        public bool Aktywny => true;
        public string NIP { get; set; } = "";
        public string NIPSformatowany => NIP;
        public string NIPUE { get; set; } = "";
        public bool PodatnikUE { get; set; }
        public Panstwo PanstwoRejestracji { get; set; }
        public string NazwaSkrocona { get; set; } = "";
        public CzescFirmy Firma { get; } = new CzescFirmy();
        public CzescOsoby Osoba { get; } = new CzescOsoby();
        public AdresPodmiotu AdresPodstawowy { get; set; }
        public bool MozliwoscNegocjacjiCeny { get; set; }
        public ICollection<Kontakt> Kontakty { get; } = new List<Kontakt>();
        public ICollection<RachunekBankowy> Rachunki { get; } = new List<RachunekBankowy>();

        /// <summary>The partner's history entries; the stand-in keeps only the current one.</summary>
        public IEnumerable<HistoriaPodmiotu> Historia => new[] { new HistoriaPodmiotu { PodmiotDlaKtoregoHistoria = this } };
    }

    public class Sygnatura
    {
        public string PelnaSygnatura { get; set; } = "";
    }

    public class CzescFirmy
    {
        public string Nazwa { get; set; }
    }

    public class CzescOsoby
    {
        public string Imie { get; set; }
        public string Nazwisko { get; set; }
    }

    public class AdresPodmiotu
    {
        public string Nazwa { get; set; }
        public AdresSzczegoly Szczegoly { get; set; }
        public Panstwo Panstwo { get; set; }
    }

    public class AdresSzczegoly
    {
        public string Ulica { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }
        public string KodPocztowy { get; set; }
        public string Miejscowosc { get; set; }
    }

    public class Kontakt
    {
        public RodzajKontaktu Rodzaj { get; set; }
        public string Wartosc { get; set; }
        public bool Podstawowy { get; set; }
    }

    public class RodzajKontaktu
    {
        public string Nazwa { get; internal set; }
    }

    public class RachunekBankowy
    {
        public string Numer { get; set; }
        public string NumerBezSeparatorow => Numer?.Replace(" ", "").Replace("-", "");
        public string Nazwa { get; set; }
        public KodSWIFT KodSWIFT { get; set; }
    }

    public class KodSWIFT : Encja
    {
        public string Kod { get; set; }
        public string NazwaBanku { get; set; }
    }

    /// <summary>The partner a document's payer entry points at.</summary>
    public class HistoriaPodmiotu
    {
        public Podmiot PodmiotDlaKtoregoHistoria { get; set; }
    }
    #endregion

    #region Słowniki
    public class Panstwo : Encja
    {
        public string Nazwa { get; internal set; }
        public string KodPanstwaUE { get; internal set; }
        public bool CzlonekUE => KodPanstwaUE != "";
    }

    public class StawkaVat : Encja
    {
        public string Symbol { get; internal set; }
        public string Nazwa { get; internal set; }
        /// <summary>Percent: 23 for 23%.</summary>
        public decimal Stawka { get; internal set; }
    }

    public class JednostkaMiary : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public ICollection<AliasJednostkiMiary> Aliasy { get; } = new List<AliasJednostkiMiary>();
        public int Precyzja { get; set; }
    }

    public class AliasJednostkiMiary
    {
        public string Alias { get; set; }
    }

    public class Waluta : Encja
    {
        public string Symbol { get; internal set; }
        public int PrecyzjaCeny { get; internal set; }
    }

    public class KursWaluty
    {
        public decimal Kurs { get; set; } = 1;
    }

    public class FormaPlatnosci : Encja
    {
        public string Nazwa { get; internal set; }
        public bool Aktywna => true;
        public TypPlatnosci TypPlatnosci { get; internal set; }
        public int? TerminPlatnosci { get; internal set; }
    }

    public class TypPlatnosci
    {
        public bool Odroczony { get; internal set; }
        public bool Gotowkowy { get; internal set; }
        public bool Cesyjny { get; internal set; }
    }

    public class SposobDostawy : Encja
    {
        public string Nazwa { get; internal set; }
    }

    public class KategoriaDokumentu : Encja
    {
        public string Nazwa { get; internal set; }
    }

    public class TransakcjaHandlowa : Encja
    {
    }

    public class StatusDokumentu
    {
    }

    /// <summary>The default document statuses; each is its own object.</summary>
    public class IStatusyDokumentowDaneDomyslne
    {
        public StatusDokumentu Zakup_PrzyjetoOdebrano { get; set; }
        public StatusDokumentu Zakup_OdlozoneOdebranie { get; set; }
        public StatusDokumentu Zakup_BezPrzyjecia { get; set; }
        public StatusDokumentu Przychod_PrzyjetyTowar { get; set; }
        public StatusDokumentu Przychod_Odlozony { get; set; }
        public StatusDokumentu Przychod_Uniewazniony { get; set; }
        public StatusDokumentu Sprzedaz_WydanoWykonano { get; set; }
        public StatusDokumentu Sprzedaz_RezerwowaneDostawy { get; set; }
        public StatusDokumentu Sprzedaz_CzesciowaRezerwacjaDostawy { get; set; }
        public StatusDokumentu Sprzedaz_OdlozoneWykonanie { get; set; }
        public StatusDokumentu Sprzedaz_BezWydania { get; set; }
        public StatusDokumentu ZamowienieOdKlienta_BezRezerwacji { get; set; }
        public StatusDokumentu ZamowienieOdKlienta_RezerwacjaDostawy { get; set; }
        public StatusDokumentu ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy { get; set; }
        public StatusDokumentu ZamowienieOdKlienta_RezerwacjaStanu { get; set; }
        public StatusDokumentu ZamowienieOdKlienta_Zamkniete { get; set; }
        public StatusDokumentu ZamowienieOdKlienta_Anulowane { get; set; }
        public StatusDokumentu Rozchod_WydanyTowar { get; set; }
        public StatusDokumentu Rozchod_RezerwowaneDostawy { get; set; }
        public StatusDokumentu Rozchod_CzesciowaRezerwacjaDostawy { get; set; }
        public StatusDokumentu Rozchod_Odlozony { get; set; }
        public StatusDokumentu Rozchod_Uniewazniony { get; set; }
    }

    /// <summary>A document configuration; the stand-in only takes its number prefix.</summary>
    public class Konfiguracja
    {
        internal string Symbol;
    }
    #endregion

    #region Model organizacyjny
    public class Magazyn : Encja
    {
        public string Symbol { get; internal set; }
    }

    public class JednostkaOrganizacyjna : Encja
    {
        public string Symbol { get; internal set; }
        public ICollection<Magazyn> Magazyny { get; } = new List<Magazyn>();
    }

    public class Centrala : JednostkaOrganizacyjna
    {
    }

    public class Oddzial : JednostkaOrganizacyjna
    {
    }
    #endregion

    #region Asortyment
    public class Asortyment : Encja
    {
        public string Symbol { get; set; } = "";
        public string Nazwa { get; set; } = "";
        public string Opis { get; set; } = "";
        public string Uwagi { get; set; } = "";
        public bool IsInRecycleBin { get; set; }
        public PolaWlasne PolaWlasne { get; } = new PolaWlasne();
        public ICollection<DaneAsortymentuDlaPodmiotu> DaneAsortymentuDlaPodmiotow { get; } = new List<DaneAsortymentuDlaPodmiotu>();
        public RodzajAsortymentu Rodzaj { get; set; }
        public StawkaVat StawkaVatSprzedaz { get; set; }
        public StawkaVat StawkaVatKupno { get; set; }
        public decimal? CenaEwidencyjna { get; set; }
        public string PKWiU { get; set; }
        public string KodCN { get; set; }
        /// <summary>GTU groups as bit flags (GTU n = 2^(n-1)).</summary>
        public int? GrupaAsortymentuJpkVat { get; set; }
        public JednostkaMiaryAsortymentu PodstawowaJednostkaMiaryAsortymentu { get; internal set; }
        /// <summary>The stand-in keeps one unit per product: the base unit.</summary>
        public IEnumerable<JednostkaMiaryAsortymentu> JednostkiMiar => new[] { PodstawowaJednostkaMiaryAsortymentu };
        /// <summary>No producers are kept.</summary>
        public ProducentAsortymentu Producent() => null;
    }

    public class PolaWlasne
    {
        public string PoleWlasne1 { get; set; } = "";
        public string PoleWlasne2 { get; set; } = "";
        public string PoleWlasne3 { get; set; } = "";
        public string PoleWlasne4 { get; set; } = "";
        public string PoleWlasne5 { get; set; } = "";
        public string PoleWlasne6 { get; set; } = "";
        public string PoleWlasne7 { get; set; } = "";
        public string PoleWlasne8 { get; set; } = "";
    }

    /// <summary>A product's data for one partner, e.g. the supplier's own symbol.</summary>
    public class DaneAsortymentuDlaPodmiotu
    {
        public string Symbol { get; set; } = "";
    }

    public class ProducentAsortymentu
    {
        public Podmiot Podmiot { get; set; }
    }

    public class RodzajAsortymentu
    {
        internal bool Usluga;

        public bool CzyUsluga() => Usluga;
    }

    public class SzablonAsortymentu
    {
    }

    /// <summary>A unit of measure as a product uses it, with its barcodes.</summary>
    public class JednostkaMiaryAsortymentu
    {
        public JednostkaMiary JednostkaMiary { get; internal set; }
        public int? Precyzja => JednostkaMiary.Precyzja;
        public KodKreskowy PodstawowyKodKreskowy { get; set; } = new KodKreskowy();
        public ICollection<KodKreskowy> KodyKreskowe { get; } = new List<KodKreskowy>();
        public decimal? RozmiarWysokosc { get; set; }
        public decimal? RozmiarSzerokosc { get; set; }
        public decimal? RozmiarDlugosc { get; set; }
        public decimal? Masa { get; set; }
    }

    public class KodKreskowy
    {
        public string Kod { get; set; } = "";
    }
    #endregion

    #region Dokumenty
    /// <summary>
    /// A document of any kind; the kinds differ only by type, so that each manager has its own
    /// table.
    /// </summary>
    public class Dokument : Encja
    {
        static readonly Guid OdBrutto = new Guid("7995085B-2B24-4020-8607-6085D018B509");
        internal Podmiot Sprzedawca;
        Waluta waluta;

        public NumerDokumentu NumerWewnetrzny { get; } = new NumerDokumentu();
        public string NumerZewnetrzny { get; set; } = "";
        public Podmiot Podmiot { get; set; }
        public int? PodmiotId => Podmiot?.Id;

        public void PodmiotNabywca(Podmiot podmiot) => Podmiot = podmiot;

        public void PodmiotSprzedawca(Podmiot podmiot) => Podmiot = Sprzedawca = podmiot;

        /// <summary>The own company unless the document was given a seller.</summary>
        public Podmiot PodmiotSprzedawca() => Sprzedawca;

        public HistoriaPodmiotu Platnik { get; set; }
        public Magazyn Magazyn { get; set; }
        public int MagazynId => Magazyn?.Id ?? 0;
        public JednostkaOrganizacyjna MiejsceWprowadzenia { get; set; }
        public DateTime DataWprowadzenia { get; set; }
        public DateTime DataWydaniaWystawienia { get; set; }
        public DateTime DataSprzedazy { get; set; }
        public DateTime? DataMagazynowa { get; set; }
        public DateTime? TerminRealizacji { get; set; }
        public StatusDokumentu StatusDokumentu { get; set; }
        public KategoriaDokumentu KategoriaDokumentu { get; set; }
        public string Podtytul { get; set; }
        public string Uwagi { get; set; }

        /// <summary>A foreign currency brings rates (1 until set); the home currency has none.</summary>
        public Waluta Waluta
        {
            get => waluta;
            set
            {
                waluta = value;
                KursWalutyDokumentu = value.Symbol == "PLN" ? null : new KursWaluty();
                KursWalutyVat = value.Symbol == "PLN" ? null : new KursWaluty();
            }
        }

        public KursWaluty KursWalutyDokumentu { get; private set; }
        public KursWaluty KursWalutyVat { get; private set; }
        public bool MetodaKasowa { get; set; }
        public bool MozliwaMetodaKasowaVAT() => true;
        public bool WymagaPodzielonejPlatnosci { get; set; }
        public bool DozwolonyDlaPlatnosciPodzielonej() => true;
        public TransakcjaHandlowa TransakcjaHandlowa { get; set; }
        public int? TransakcjaHandlowaId => TransakcjaHandlowa?.Id;
        public InformacjaWSTO InformacjaTransakcjiWSTO { get; } = new InformacjaWSTO();
        public FormaPlatnosci FormaPlatnosci { get; set; }
        public List<PlatnoscDokumentu> Platnosci { get; } = new List<PlatnoscDokumentu>();
        public SposobDostawy SposobDostawy { get; set; }
        /// <summary>Name of the delivery recipient.</summary>
        public string DostawaNazwa { get; set; }
        public AspektZaliczki AspektZaliczki { get; } = new AspektZaliczki();

        /// <summary>How line values are worked out: from net prices, or from gross ones.</summary>
        public Guid OperacjePrzeliczaniaPozycji { get; set; }
        public PozycjeDokumentu Pozycje { get; } = new PozycjeDokumentu();
        public Kwoty Wartosc { get; } = new Kwoty();
        public decimal KwotaDoZaplaty { get; private set; }

        // JPK markings: none are kept.
        public int GrupyAsortymentuJpkVat { get; }
        public int ProceduryJpkVat { get; }
        public int TypDokumentuJpkVat { get; }
        public int PobierzTypDokumentuJpkVat() => TypDokumentuJpkVat;

        /// <summary>
        /// Sums the lines. A line's value counts as given, else it is its price times its quantity;
        /// the other side (gross or net) follows from the VAT rate, rounded to 2 places.
        /// </summary>
        internal void Przelicz()
        {
            Wartosc.NettoPoRabacie = Wartosc.BruttoPoRabacie = 0;
            foreach (var p in Pozycje)
            {
                decimal mnoznik = 1 + p.StawkaVat.Stawka / 100;
                // A price given only before the discount: the stand-in keeps no line discount, so
                // the price after it is the same.
                if (p.Cena.NettoPoRabacie == 0)
                    p.Cena.NettoPoRabacie = p.Cena.NettoPrzedRabatem;
                if (p.Cena.BruttoPoRabacie == 0)
                    p.Cena.BruttoPoRabacie = p.Cena.BruttoPrzedRabatem;
                // A line given only in gross (no net price or value) is worked out from the gross.
                if (OperacjePrzeliczaniaPozycji == OdBrutto || (p.Cena.NettoPoRabacie == 0 && p.Wartosc.NettoPoRabacie == 0))
                {
                    if (p.Wartosc.BruttoPoRabacie == 0)
                        p.Wartosc.BruttoPoRabacie = decimal.Round(p.Cena.BruttoPoRabacie * p.Ilosc, 2);
                    p.Wartosc.NettoPoRabacie = decimal.Round(p.Wartosc.BruttoPoRabacie / mnoznik, 2);
                }
                else
                {
                    if (p.Wartosc.NettoPoRabacie == 0)
                        p.Wartosc.NettoPoRabacie = decimal.Round(p.Cena.NettoPoRabacie * p.Ilosc, 2);
                    p.Wartosc.BruttoPoRabacie = decimal.Round(p.Wartosc.NettoPoRabacie * mnoznik, 2);
                }
                Wartosc.NettoPoRabacie += p.Wartosc.NettoPoRabacie;
                Wartosc.BruttoPoRabacie += p.Wartosc.BruttoPoRabacie;
            }
            Wartosc.VatPoRabacie = Wartosc.BruttoPoRabacie - Wartosc.NettoPoRabacie;
            KwotaDoZaplaty = Wartosc.BruttoPoRabacie;
        }

        /// <summary>A document saved without a number of its own takes its Id as its number.</summary>
        internal override void PoZapisie()
        {
            if (NumerWewnetrzny.Numer <= 0)
                NumerWewnetrzny.Numer = Id;
        }
    }

    public class DokumentDS : Dokument { }
    public class DokumentDZ : Dokument { }
    public class DokumentZK : Dokument { }
    public class DokumentPZ : Dokument { }
    public class DokumentWZ : Dokument { }
    public class DokumentZD : Dokument
    {
        /// <summary>An order to a supplier carries no payer.</summary>
        public bool CzyPosiadaPlatnika() => false;
    }
    public class DokumentPW : Dokument { }
    public class DokumentRW : Dokument { }

    /// <summary>The document number: its configuration's prefix and a number, e.g. "FZ 1".</summary>
    public class NumerDokumentu
    {
        internal string Symbol;

        public int Numer { get; set; }
        public string PelnaSygnatura => Numer > 0 ? Symbol + " " + Numer : "";
    }

    public class InformacjaWSTO
    {
        public Panstwo PanstwoRozpoczeciaWysylki { get; set; }
        public Panstwo PanstwoKonsumenta { get; set; }
        public string DodatkoweInformacje { get; set; }
    }

    public class AspektZaliczki
    {
        public decimal? Zaliczka { get; set; }
        public Guid FunkcjaRozdzielajacaZaliczke { get; set; }
    }

    /// <summary>Prices or values: of a line (per unit or whole) or of a document.</summary>
    public class Kwoty
    {
        public decimal NettoPrzedRabatem { get; set; }
        public decimal NettoPoRabacie { get; set; }
        public decimal BruttoPrzedRabatem { get; set; }
        public decimal BruttoPoRabacie { get; set; }
        public decimal VatPoRabacie { get; set; }
    }

    public class PozycjeDokumentu : List<PozycjaDokumentu>
    {
        /// <summary>Adds a line of the product in the unit, with the product's VAT rate.</summary>
        public PozycjaDokumentu Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka)
        {
            var pozycja = new PozycjaDokumentu
            {
                AsortymentWybrany = new AsortymentWybrany { Asortyment = asortyment },
                JednostkaMiaryAs = jednostka,
                Ilosc = ilosc,
                StawkaVat = asortyment.StawkaVatSprzedaz
            };
            Add(pozycja);
            return pozycja;
        }
    }

    public class PozycjaDokumentu
    {
        public AsortymentWybrany AsortymentWybrany { get; internal set; }
        public RodzajAsortymentu RodzajAsortymentu => AsortymentWybrany.Asortyment.Rodzaj;
        public JednostkaMiaryAsortymentu JednostkaMiaryAs { get; internal set; }
        public JednostkaMiaryAsortymentu JednostkaMagazynowa() => AsortymentWybrany.Asortyment.PodstawowaJednostkaMiaryAsortymentu;
        public decimal Ilosc { get; set; }
        public Magazyn Magazyn { get; set; }
        public int MagazynId => Magazyn?.Id ?? 0;
        public StawkaVat StawkaVat { get; set; }
        public Kwoty Cena { get; } = new Kwoty();
        public Kwoty Wartosc { get; } = new Kwoty();
        public string Opis { get; set; }
        public ObslugaRozbiciaPozycji ObslugaRozbiciaPozycji { get; } = new ObslugaRozbiciaPozycji();
    }

    public class AsortymentWybrany
    {
        public Asortyment Asortyment { get; internal set; }
        public string Symbol => Asortyment.Symbol;
        public string Nazwa => Asortyment.Nazwa;
        public string KodCN => Asortyment.KodCN;
        public string PKWiU => Asortyment.PKWiU;
    }

    /// <summary>The stand-in keeps no stock deliveries, so a line cannot be split over them.</summary>
    public class ObslugaRozbiciaPozycji
    {
        public object RozpocznijRozbicieRozchodowe() => throw new NotSupportedException("Brak dostaw w bazie");
        public object RozpocznijRozbiciePrzyjeciowe() => throw new NotSupportedException("Brak dostaw w bazie");
    }

    public class PlatnoscDokumentu
    {
        public DateTime Termin { get; set; }
        public decimal KwotaDokumentu { get; set; }
        public KursWaluty KursWalutyDokumentu { get; } = new KursWaluty();
    }
    #endregion
}
