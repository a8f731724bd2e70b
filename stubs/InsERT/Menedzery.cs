// Stand-in for the ERP's SDK (InsERT.*), a host program that cannot be had here; not a rebuild.
// The managers Uchwyt.PodajObiektTypu hands out, with their business objects. The SDK's I-names
// are plain classes here: callers only fetch them, call them and cast to them.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Sfera
{
    /// <summary>A manager; Uchwyt gives it the connection it belongs to.</summary>
    public class Menedzer
    {
        internal Uchwyt Uchwyt;
    }

    /// <summary>A manager over one table.</summary>
    public class Menedzer<T> : Menedzer where T : Encja
    {
        public Tabela<T> Dane { get; } = new Tabela<T>();
    }

    /// <summary>A manager that only hands out default data.</summary>
    public class MenedzerDanychDomyslnych<D> : Menedzer
    {
        public D DaneDomyslne { get; internal set; }
    }
}

namespace InsERT.Moria.Klienci
{
    /// <summary>Partners; the first row is the own company.</summary>
    public class IPodmioty : Menedzer
    {
        public DanePodmiotow Dane { get; } = new DanePodmiotow();
        public IPodmiot ZnajdzMojaFirme() => Znajdz(Dane.Wszystkie().First());
        /// <summary>
        /// This stub creates a company and a person the same way, as an empty partner, and nothing
        /// records which kind was asked for, whereas Sfera creates the two kinds differently.
        /// </summary>
        public IPodmiot UtworzFirme() => Znajdz(new Podmiot());
        public IPodmiot UtworzOsobe() => Znajdz(new Podmiot());
        public IPodmiot Znajdz(Podmiot podmiot) => new IPodmiot { tabela = Dane, Dane = podmiot };
    }

    public class DanePodmiotow : Tabela<Podmiot>
    {
        /// <summary>By short name or address name, ignoring case.</summary>
        public IQueryable<Podmiot> WyszukajWgNazwy(string nazwa) =>
            Wszystkie().Where(p => string.Equals(p.NazwaSkrocona, nazwa, StringComparison.CurrentCultureIgnoreCase)
                || (p.AdresPodstawowy != null && string.Equals(p.AdresPodstawowy.Nazwa, nazwa, StringComparison.CurrentCultureIgnoreCase)));

        /// <summary>By NIP written without separators.</summary>
        public IQueryable<Podmiot> WyszukajWgNIP(string nip) => Wszystkie().Where(p => p.NIP.Replace("-", "").Replace(" ", "") == nip);
    }

    public class IPodmiot : ObiektBiznesowy<Podmiot>
    {
        public void DodajAdres(AdresPodmiotu adres = null) => Dane.AdresPodstawowy = adres ?? new AdresPodmiotu();
    }

    public class IRodzajeKontaktu : MenedzerDanychDomyslnych<RodzajeKontaktuDomyslne> { }

    public class RodzajeKontaktuDomyslne
    {
        public RodzajKontaktu Email { get; internal set; }
        public RodzajKontaktu Telefon { get; internal set; }
    }
}

namespace InsERT.Moria.Asortymenty
{
    public class IAsortymenty : Menedzer<Asortyment>
    {
        /// <summary>A new product starts in the default unit "szt".</summary>
        public IAsortyment Utworz() => new IAsortyment
        {
            tabela = Dane,
            Dane = new Asortyment { PodstawowaJednostkaMiaryAsortymentu = new JednostkaMiaryAsortymentu { JednostkaMiary = Uchwyt.Szt } }
        };
    }

    public class IAsortyment : ObiektBiznesowy<Asortyment>
    {
        /// <summary>The templates carry no data of their own here.</summary>
        public void WypelnijNaPodstawieSzablonu(SzablonAsortymentu szablon)
        {
        }

        /// <summary>The product's units: the object itself, which sets the base unit.</summary>
        public IAsortyment JednostkiMiary => this;

        public void UstawPodstawowaJednostkeMiary(JednostkaMiary jednostka) =>
            Dane.PodstawowaJednostkaMiaryAsortymentu = new JednostkaMiaryAsortymentu { JednostkaMiary = jednostka };
    }

    public class IRodzajeAsortymentu : MenedzerDanychDomyslnych<RodzajeAsortymentuDomyslne> { }

    public class RodzajeAsortymentuDomyslne
    {
        public RodzajAsortymentu Towar { get; internal set; }
        public RodzajAsortymentu Usluga { get; internal set; }
        public RodzajAsortymentu Komplet { get; internal set; }
        public RodzajAsortymentu Opakowanie { get; internal set; }
        public RodzajAsortymentu Oplata { get; internal set; }
    }

    public class ISzablonyAsortymentu : MenedzerDanychDomyslnych<SzablonyAsortymentuDomyslne> { }

    public class SzablonyAsortymentuDomyslne
    {
        public SzablonAsortymentu Towar { get; set; }
        public SzablonAsortymentu Usluga { get; set; }
        public SzablonAsortymentu Komplet { get; set; }
        public SzablonAsortymentu Opakowanie { get; set; }
        public SzablonAsortymentu Oplata { get; set; }
    }
}

namespace InsERT.Moria.Slowniki
{
    public class IStawkiVat : Menedzer<StawkaVat>
    {
        /// <summary>The rate of a product whose file gives none.</summary>
        public StawkaVat Podstawowa { get; internal set; }
    }

    public class IPanstwa : Menedzer<Panstwo> { }

    public class IJednostkiMiar : Menedzer<JednostkaMiary>
    {
        public ObiektBiznesowy<JednostkaMiary> Utworz() => new ObiektBiznesowy<JednostkaMiary> { tabela = Dane, Dane = new JednostkaMiary() };
    }

    public class ISposobyDostaw : Menedzer<SposobDostawy> { }

    public class IStatusyDokumentow : MenedzerDanychDomyslnych<IStatusyDokumentowDaneDomyslne> { }

    public class IKategorieDokumentow : Menedzer<KategoriaDokumentu> { }

    public class ITransakcjeHandlowe : MenedzerDanychDomyslnych<TransakcjeHandloweDomyslne> { }

    public class TransakcjeHandloweDomyslne
    {
        public TransakcjaHandlowa SprzedazKrajowa { get; set; }
        public TransakcjaHandlowa EksportTowarow { get; set; }
        public TransakcjaHandlowa SwiadczenieUslugPozaTerytoriumKraju { get; set; }
        public TransakcjaHandlowa OdwrotneObciazenieSprzedaz { get; set; }
        public TransakcjaHandlowa WewnatrzwspolnotowaDostawaTowarow { get; set; }
        public TransakcjaHandlowa WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscPonizejLimitu { get; set; }
        public TransakcjaHandlowa WewnatrzWspolnotowaSprzedazTowarowNaOdlegloscWProcedurzeUproszczonej { get; set; }
        public TransakcjaHandlowa TransakcjaTrojstronnaDostawa { get; set; }
        public TransakcjaHandlowa ImportTowarow { get; set; }
        public TransakcjaHandlowa ImportUslugPodatnikiemUslugobiorca { get; set; }
        public TransakcjaHandlowa ZakupKrajowy { get; set; }
        public TransakcjaHandlowa OdwrotneObciazenieZakup { get; set; }
        public TransakcjaHandlowa WewnatrzwspolnotoweNabycieTowarow { get; set; }
        public TransakcjaHandlowa TransakcjaTrojstronnaNabycie { get; set; }
    }
}

namespace InsERT.Moria.Kasa
{
    public class IFormyPlatnosci : Menedzer<FormaPlatnosci>
    {
        public FormyPlatnosciDomyslne DaneDomyslne { get; internal set; }
    }

    public class FormyPlatnosciDomyslne
    {
        public FormaPlatnosci Przelew { get; internal set; }
    }
}

namespace InsERT.Moria.Waluty
{
    public class IWaluty : Menedzer<Waluta> { }
}

namespace InsERT.Moria.ModelOrganizacyjny
{
    public class ICentrale : Menedzer<Centrala> { }

    public class IOddzialy : Menedzer<Oddzial> { }

    public class IMagazyny : Menedzer<Magazyn> { }
}

namespace InsERT.Moria.Bank
{
    public class IKodySWIFT : Menedzer<KodSWIFT>
    {
        public ObiektBiznesowy<KodSWIFT> Utworz() => new ObiektBiznesowy<KodSWIFT> { tabela = Dane, Dane = new KodSWIFT() };
    }
}

namespace InsERT.Moria.Dokumenty.Logistyka
{
    /// <summary>
    /// A document manager: Utworz starts a document of its kind, numbered with the
    /// configuration's prefix, in the home currency, sold by the own company.
    /// </summary>
    public class MenedzerDokumentow<T, B> : Menedzer<T> where T : Dokument, new() where B : DokumentBO<T>, new()
    {
        public B Utworz(Konfiguracja konfiguracja)
        {
            var dokument = new T { Waluta = Uchwyt.Pln, Sprzedawca = Uchwyt.MojaFirma };
            dokument.NumerWewnetrzny.Symbol = konfiguracja.Symbol;
            return new B { tabela = Dane, Dane = dokument, Platnosci = new IPlatnosciNaDokumencie { dokument = dokument, domyslna = Uchwyt.Przelew } };
        }
    }

    public class DokumentBO<T> : ObiektBiznesowy<T> where T : Dokument
    {
        public PozycjeDokumentu Pozycje => Dane.Pozycje;
        public IPlatnosciNaDokumencie Platnosci { get; internal set; }
        public void Przelicz() => Dane.Przelicz();
    }

    public class IDokumentySprzedazy : MenedzerDokumentow<DokumentDS, IDokumentSprzedazy> { }
    public class IDokumentyZakupu : MenedzerDokumentow<DokumentDZ, IDokumentZakupu> { }
    public class IZamowieniaOdKlientow : MenedzerDokumentow<DokumentZK, IZamowienieOdKlienta> { }
    public class IPrzyjeciaZewnetrzne : MenedzerDokumentow<DokumentPZ, IPrzyjecieZewnetrzne> { }
    public class IWydaniaZewnetrzne : MenedzerDokumentow<DokumentWZ, IWydanieZewnetrzne> { }
    public class IZamowieniaDoDostawcow : MenedzerDokumentow<DokumentZD, IZamowienieDoDostawcy> { }
    public class IPrzychodyWewnetrzne : MenedzerDokumentow<DokumentPW, IPrzychodWewnetrzny> { }
    public class IRozchodyWewnetrzne : MenedzerDokumentow<DokumentRW, IRozchodWewnetrzny> { }

    public class IDokumentSprzedazy : DokumentBO<DokumentDS> { }
    public class IDokumentZakupu : DokumentBO<DokumentDZ> { }
    public class IZamowienieOdKlienta : DokumentBO<DokumentZK> { }
    public class IPrzyjecieZewnetrzne : DokumentBO<DokumentPZ> { }
    public class IWydanieZewnetrzne : DokumentBO<DokumentWZ> { }
    public class IZamowienieDoDostawcy : DokumentBO<DokumentZD> { }
    public class IPrzychodWewnetrzny : DokumentBO<DokumentPW> { }
    public class IRozchodWewnetrzny : DokumentBO<DokumentRW> { }

    public class IKonfiguracje : MenedzerDanychDomyslnych<KonfiguracjeDomyslne> { }

    public class KonfiguracjeDomyslne
    {
        public Konfiguracja FakturaZakupuVAT { get; internal set; }
        public Konfiguracja ZamowienieOdKlienta { get; internal set; }
        public Konfiguracja FakturaProForma { get; internal set; }
        public Konfiguracja FakturaVAT { get; internal set; }
        public Konfiguracja ParagonImienny { get; internal set; }
        public Konfiguracja Paragon { get; internal set; }
        public Konfiguracja PrzyjecieZewnetrzne { get; internal set; }
        public Konfiguracja PrzyjecieZewnetrzneZVAT { get; internal set; }
        public Konfiguracja WydanieZewnetrzneZVAT { get; internal set; }
        public Konfiguracja WydanieZewnetrzne { get; internal set; }
        public Konfiguracja PrzychodWewnetrzny { get; internal set; }
        public Konfiguracja RozchodWewnetrzny { get; internal set; }
        public Konfiguracja ZamowienieDoDostawcy { get; internal set; }
        public Konfiguracja FakturaVATZaliczkowa { get; internal set; }
    }

    /// <summary>A document's payments; the stand-in keeps the payment form and the added payments on the document.</summary>
    public class IPlatnosciNaDokumencie
    {
        internal Dokument dokument;
        internal FormaPlatnosci domyslna;

        public IEnumerable<PlatnoscDokumentu> DodajPlatnoscOdroczona(FormaPlatnosci forma, decimal kwota) => new[] { DodajPlatnoscNatychmiastowa(forma, kwota) };

        public PlatnoscDokumentu DodajPlatnoscNatychmiastowa(FormaPlatnosci forma, decimal kwota)
        {
            dokument.FormaPlatnosci = forma;
            var platnosc = new PlatnoscDokumentu { KwotaDokumentu = kwota };
            dokument.Platnosci.Add(platnosc);
            return platnosc;
        }

        public void DodajPlatnosciDomyslne() => dokument.FormaPlatnosci = domyslna;
    }

    public interface IRozbiciePozycjiRozchodowe : IDisposable
    {
        IEnumerable<IPozycjaRozbiciaRozchodowa> Pozycje { get; }
        void ZakonczRozbicie();
    }

    public interface IRozbiciePozycjiPrzyjeciowe : IDisposable
    {
        IEnumerable<IPozycjaRozbiciaRozchodowa> Pozycje { get; }
        void ZakonczRozbicie();
    }

    /// <summary>A delivery a line is split over.</summary>
    public interface IPozycjaRozbiciaRozchodowa
    {
        string KodDostawy { get; set; }
        decimal Ilosc { set; }
    }

    /// <summary>No advance-spreading function is installed.</summary>
    public class IFabrykaFunkcjiRozdzielajacychZaliczkeNaPozycje : Menedzer
    {
        public bool SprobujZnalezc(Guid id, out IFunkcjaRozdzielajacaZaliczkeNaPozycje funkcja)
        {
            funkcja = null;
            return false;
        }
    }

    public interface IFunkcjaRozdzielajacaZaliczkeNaPozycje
    {
        void RozdzielZaliczke(DokumentDS dokument);
    }
}
