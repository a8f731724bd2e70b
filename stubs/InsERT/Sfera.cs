// Stand-in for the ERP's SDK (InsERT.*), a host program that cannot be had here; not a rebuild.
// Connecting gives a handle (Uchwyt) over a new in-memory database, filled with the seed data
// below; every manager of one handle shares it.
using System;
using System.Collections.Generic;
using System.IO;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Bank;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Kasa;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Slowniki;
using InsERT.Moria.Waluty;
using InsERT.Mox.Product;

namespace InsERT.Mox.Product
{
    public enum ProductId
    {
        Subiekt
    }
}

namespace InsERT.Moria.Sfera
{
    /// <summary>What to connect to; the stand-in keeps only the database name.</summary>
    public class DanePolaczenia
    {
        string baza;

        /// <summary>
        /// This stub keeps only the database name and ignores the server, the authentication flag,
        /// the user and the password, which Sfera uses to reach the database.
        /// </summary>
        public static DanePolaczenia Jawne(string serwer, string baza, bool autentykacja, string user, string pass) => new DanePolaczenia { baza = baza };

        public void ZapiszDoTestowegoPlikuStartowego(string sciezka) => File.WriteAllText(sciezka, baza);

        public static DanePolaczenia WczytajZTestowegoPlikuStartowego(string sciezka) => new DanePolaczenia { baza = File.ReadAllText(sciezka) };

        internal string Baza => baza;
    }

    public class MenedzerPolaczen
    {
        public bool DostepDoUI { get; set; }

        /// <summary>Every connection opens a new, freshly seeded database.</summary>
        public Uchwyt Polacz(DanePolaczenia cfg, ProductId produkt) => new Uchwyt(cfg.Baza);
    }

    public class Polaczenie
    {
        public string Database { get; internal set; }

        public void Close()
        {
        }
    }

    /// <summary>A connection to one database: hands out one manager of each kind.</summary>
    public class Uchwyt : IDisposable
    {
        readonly Dictionary<Type, Menedzer> menedzery = new Dictionary<Type, Menedzer>();
        readonly string baza;
        readonly string login, haslo;
        internal readonly Podmiot MojaFirma;
        internal readonly Waluta Pln;
        internal readonly JednostkaMiary Szt;
        internal readonly FormaPlatnosci Przelew;

        internal Uchwyt(string baza)
        {
            this.baza = baza;

            #region Dane startowe
            // The one operator, without a password.
            login = "Szef";
            haslo = "";

            MojaFirma = new Podmiot { NazwaSkrocona = "Moja Firma", NIP = "5213000019", NIPUE = "PL5213000019" };
            MojaFirma.Sygnatura.PelnaSygnatura = "MOJA FIRMA";
            Dodaj(new IPodmioty()).Dane.Zapisz(MojaFirma);

            var mag = new Magazyn { Symbol = "MAG" };
            Dodaj(new IMagazyny()).Dane.Zapisz(mag);
            var centrala = new Centrala { Symbol = "CENTRALA" };
            centrala.Magazyny.Add(mag);
            Dodaj(new ICentrale()).Dane.Zapisz(centrala);
            Dodaj(new IOddzialy());

            var stawki = Dodaj(new IStawkiVat());
            stawki.Dane.Zapisz(
                stawki.Podstawowa = new StawkaVat { Symbol = "23", Nazwa = "23%", Stawka = 23 },
                new StawkaVat { Symbol = "8", Nazwa = "8%", Stawka = 8 },
                new StawkaVat { Symbol = "5", Nazwa = "5%", Stawka = 5 },
                new StawkaVat { Symbol = "0", Nazwa = "0%", Stawka = 0 },
                new StawkaVat { Symbol = "zw", Nazwa = "zw", Stawka = 0 },
                new StawkaVat { Symbol = "np", Nazwa = "np", Stawka = 0 });

            // Polish names; EU members with the code of their VAT numbers.
            var panstwa = Dodaj(new IPanstwa());
            foreach (var (nazwa, kod) in new[] {
                ("Polska", "PL"), ("Austria", "AT"), ("Belgia", "BE"), ("Bułgaria", "BG"), ("Chorwacja", "HR"), ("Cypr", "CY"),
                ("Czechy", "CZ"), ("Dania", "DK"), ("Estonia", "EE"), ("Finlandia", "FI"), ("Francja", "FR"), ("Grecja", "EL"),
                ("Hiszpania", "ES"), ("Holandia", "NL"), ("Irlandia", "IE"), ("Litwa", "LT"), ("Luksemburg", "LU"), ("Łotwa", "LV"),
                ("Malta", "MT"), ("Niemcy", "DE"), ("Portugalia", "PT"), ("Rumunia", "RO"), ("Słowacja", "SK"), ("Słowenia", "SI"),
                ("Szwecja", "SE"), ("Węgry", "HU"), ("Włochy", "IT"),
                ("Wielka Brytania", ""), ("Ukraina", ""), ("Stany Zjednoczone", ""), ("Chiny", "") })
                panstwa.Dane.Zapisz(new Panstwo { Nazwa = nazwa, KodPanstwaUE = kod });

            Szt = new JednostkaMiary { Symbol = "szt", Nazwa = "sztuka", Precyzja = 0 };
            Dodaj(new IJednostkiMiar()).Dane.Zapisz(Szt, new JednostkaMiary { Symbol = "kg", Nazwa = "kilogram", Precyzja = 3 });

            Dodaj(new IAsortymenty());
            Dodaj(new IRodzajeAsortymentu
            {
                DaneDomyslne = new RodzajeAsortymentuDomyslne
                {
                    Towar = new RodzajAsortymentu(),
                    Usluga = new RodzajAsortymentu { Usluga = true },
                    Komplet = new RodzajAsortymentu(),
                    Opakowanie = new RodzajAsortymentu(),
                    Oplata = new RodzajAsortymentu()
                }
            });
            Dodaj(new ISzablonyAsortymentu { DaneDomyslne = Wypelnij(new SzablonyAsortymentuDomyslne(), i => new SzablonAsortymentu()) });

            Przelew = new FormaPlatnosci { Nazwa = "Przelew", TypPlatnosci = new TypPlatnosci { Odroczony = true }, TerminPlatnosci = 14 };
            var formy = Dodaj(new IFormyPlatnosci { DaneDomyslne = new FormyPlatnosciDomyslne { Przelew = Przelew } });
            formy.Dane.Zapisz(Przelew, new FormaPlatnosci { Nazwa = "Gotówka", TypPlatnosci = new TypPlatnosci { Gotowkowy = true } });

            Pln = new Waluta { Symbol = "PLN", PrecyzjaCeny = 2 };
            Dodaj(new IWaluty()).Dane.Zapisz(Pln, new Waluta { Symbol = "EUR", PrecyzjaCeny = 2 }, new Waluta { Symbol = "USD", PrecyzjaCeny = 2 });

            Dodaj(new IRodzajeKontaktu
            {
                DaneDomyslne = new RodzajeKontaktuDomyslne { Email = new RodzajKontaktu { Nazwa = "e-mail" }, Telefon = new RodzajKontaktu { Nazwa = "telefon" } }
            });
            Dodaj(new IStatusyDokumentow { DaneDomyslne = Wypelnij(new IStatusyDokumentowDaneDomyslne(), i => new StatusDokumentu()) });
            Dodaj(new ITransakcjeHandlowe { DaneDomyslne = Wypelnij(new TransakcjeHandloweDomyslne(), i => new TransakcjaHandlowa { Id = i }) });

            // Document configurations: the prefix of each kind's numbers.
            Dodaj(new IKonfiguracje
            {
                DaneDomyslne = new KonfiguracjeDomyslne
                {
                    FakturaZakupuVAT = new Konfiguracja { Symbol = "FZ" },
                    ZamowienieOdKlienta = new Konfiguracja { Symbol = "ZK" },
                    FakturaProForma = new Konfiguracja { Symbol = "PRO" },
                    FakturaVAT = new Konfiguracja { Symbol = "FS" },
                    ParagonImienny = new Konfiguracja { Symbol = "PAI" },
                    Paragon = new Konfiguracja { Symbol = "PA" },
                    PrzyjecieZewnetrzne = new Konfiguracja { Symbol = "PZ" },
                    PrzyjecieZewnetrzneZVAT = new Konfiguracja { Symbol = "PZV" },
                    WydanieZewnetrzneZVAT = new Konfiguracja { Symbol = "WZV" },
                    WydanieZewnetrzne = new Konfiguracja { Symbol = "WZ" },
                    PrzychodWewnetrzny = new Konfiguracja { Symbol = "PW" },
                    RozchodWewnetrzny = new Konfiguracja { Symbol = "RW" },
                    ZamowienieDoDostawcy = new Konfiguracja { Symbol = "ZD" },
                    FakturaVATZaliczkowa = new Konfiguracja { Symbol = "FZAL" }
                }
            });

            Dodaj(new IDokumentySprzedazy());
            Dodaj(new IDokumentyZakupu());
            Dodaj(new IZamowieniaOdKlientow());
            Dodaj(new IPrzyjeciaZewnetrzne());
            Dodaj(new IWydaniaZewnetrzne());
            Dodaj(new IZamowieniaDoDostawcow());
            Dodaj(new IPrzychodyWewnetrzne());
            Dodaj(new IRozchodyWewnetrzne());
            Dodaj(new IKategorieDokumentow());
            Dodaj(new ISposobyDostaw()).Dane.Zapisz(new SposobDostawy { Nazwa = "Kurier" }, new SposobDostawy { Nazwa = "Odbiór osobisty" });
            Dodaj(new IKodySWIFT());
            Dodaj(new IFabrykaFunkcjiRozdzielajacychZaliczkeNaPozycje());
            #endregion
        }

        M Dodaj<M>(M menedzer) where M : Menedzer
        {
            menedzer.Uchwyt = this;
            menedzery[typeof(M)] = menedzer;
            return menedzer;
        }

        /// <summary>Gives every property of a default-data object its own new value (numbered from 1).</summary>
        static D Wypelnij<D>(D dane, Func<int, object> nowy)
        {
            int i = 0;
            foreach (var wlasciwosc in typeof(D).GetProperties())
                wlasciwosc.SetValue(dane, nowy(++i));
            return dane;
        }

        public T PodajObiektTypu<T>() => (T)(object)menedzery[typeof(T)];

        public bool SprawdzHaslo(string login, string haslo) => login == this.login && haslo == this.haslo;

        public void ZalogujOperatora(string login, string haslo)
        {
            if (!SprawdzHaslo(login, haslo ?? ""))
                throw new UnauthorizedAccessException("Nieprawidłowy operator lub hasło");
        }

        public Polaczenie PodajPolaczenie() => new Polaczenie { Database = baza };

        /// <summary>
        /// Empty in this stub, so disposing releases nothing and the handle and its managers stay
        /// usable, whereas Sfera's handle ends its connection when disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
