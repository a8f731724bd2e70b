/*
 * Turns one parsed PreDokument into a saved Subiekt document and returns the saved document's full
 * internal signature. ImportujFakture first resolves the warehouse, the counterparty and the
 * document type from the file and from Ustawienia, refuses duplicates, and checks every product
 * line, optionally creating missing items, all before any document object exists. Only when these
 * checks pass does it create a typed document through UtworzDokument, fill its header per type,
 * set the net or gross calculation mode and hand it to PrzygotujDokument for the positions,
 * warehouse and branch. Fatal problems are raised as an Exception with a Polish message, while
 * progress and non-fatal problems go to Worker when it is set.
 */
using zenrilor.PreEncjeERP;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Runs the whole import for one file document and returns the full signature of the saved
        /// document. Nothing is written to the document store until every lookup and product check
        /// has passed. Counterparties and items may be created or updated along the way. When demo
        /// is true, only the first three product lines may have missing items created.
        /// </summary>
        public static string ImportujFakture(PreDokument preDokument, bool demo)
        {
            // The branch is looked up now but used only at the end, when it is passed to
            // PrzygotujDokument together with the warehouse.
            JednostkaOrganizacyjna jednostkaOrganizacyjna = ZnajdzJednostkeOrganizacyjna(Ustawienia.OddzialSymbol);
            // The configured warehouse is the default. The file's own warehouse wins only when
            // overriding is turned off and the file gives a non-blank symbol. For example,
            // settings "MAG" with file "mag2" and MagazynNadpisuj false searches for "mag2".
            string szukanyMagazyn = Ustawienia.MagazynSymbol;
            if (!Ustawienia.MagazynNadpisuj && !string.IsNullOrWhiteSpace(preDokument.Magazyn))
            {
                szukanyMagazyn = preDokument.Magazyn;
            }
            // Lowercasing both sides makes the symbol match case-insensitive, so "Mag2" finds
            // "MAG2". FirstOrDefault gives null rather than throwing when nothing matches, and
            // that null is turned into the error below.
            Magazyn magazyn = magazynyManager.Dane.Wszystkie().Where(m => m.Symbol.ToLower() == szukanyMagazyn.ToLower()).FirstOrDefault();
            if (magazyn == null)
            {
                throw new Exception("Nie znaleziono magazynu \"" + szukanyMagazyn + "\"");
            }
            Podmiot podmiot = null;
            PreKlient preKlient = preDokument.Klient;
            // The type is defaulted here, before the party checks, because CzyWymagaPodmiotu reads
            // TypDokumentu.Value just below.
            preDokument.TypDokumentu = (preDokument.TypDokumentu == null ? Ustawienia.DomyslnyTypDokumentu : preDokument.TypDokumentu);
            // A fixed counterparty symbol in the settings takes precedence over any client data in
            // the file. The file's client is then neither searched for, added nor updated.
            if (!string.IsNullOrWhiteSpace(Ustawienia.UstawiajPodmiotOSymbolu))
            {
                try
                {
                    // Lookup errors are re-thrown with a prefix so the log says which stage
                    // failed. A lookup that succeeds but finds nothing is a separate error, raised
                    // below.
                    podmiot = ZnajdzPodmiot(Ustawienia.UstawiajPodmiotOSymbolu, ERozpoznajKontrahentaWg.Dowolny);
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas wyszukiwania kontrahenta: " + e.Message);
                }
                if (podmiot == null)
                {
                    throw new Exception("Nie znaleziono podmiotu w bazie Subiekta podmiotu \"" + Ustawienia.UstawiajPodmiotOSymbolu + "\"");
                }
            }
            else
            {
                // A file without client data is refused only for types that need a party. For any
                // other type podmiot stays null and the import carries on without a counterparty.
                if (preKlient == null) //nie ma podmiotu w pliku
                {
                    if (CzyWymagaPodmiotu(preDokument.TypDokumentu.Value))
                    {
                        throw new Exception("Brak danych kontrahenta w pliku");
                    }
                }

                if (preKlient != null)
                {
                    try
                    {
                        // Search first, and create the counterparty only when the search returns
                        // null. A repeated import of the same client therefore reuses the existing
                        // record instead of adding a duplicate.
                        podmiot = ZnajdzKontrahenta(preDokument.Klient);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Błąd podczas wyszukiwania kontrahenta: " + e.Message);
                    }
                    if (podmiot == null) //nie znaleziono na podstawie NIP/symbolu w Sferze
                    {
                        try
                        {
                            podmiot = DodajPodmiot(preDokument.Klient);
                        }
                        catch (Exception e)
                        {
                            throw new Exception("Błąd podczas dodawania kontrahenta: " + e.Message);
                        }
                    }
                    else
                    {
                        try
                        {
                            // An update runs only when the file gives a name and updating is
                            // enabled. If it fails, the failure is only logged, and podmiot keeps
                            // the record that was found, so the import goes on.
                            if (!string.IsNullOrWhiteSpace(preDokument.Klient.Nazwa) && Ustawienia.AktualizujKontrahentow)
                            {
                                podmiot = AktualizujPodmiot(preDokument.Klient, podmiot); //klient ma nazwę i aktualizacja włączona
                            }
                        }
                        catch (Exception e)
                        {
                            Worker?.ReportProgress(0, new WiadomoscLoga("Błąd podczas aktualizacji kontrahenta: " + e.Message));
                        }
                    }
                }
            }

            //sprawdzenie, czy dokument istnieje
            string istniejacyNumer = SprawdzCzyIstniejeDokument(preDokument, podmiot, magazyn);
            if (istniejacyNumer.IsNotEmpty())
            {
                throw new Exception("Istnieje już dokument od tego kontrahenta z tym numerem i na tym samym magazynie: " + istniejacyNumer);
            }

            // This flag gathers failures over the whole loop instead of stopping at the first bad
            // line. Each missing or failed item is logged, and the import is refused once after
            // the loop.
            bool czyDodacDokument = true;
            //sprawdzenie brakujących asortymentów
            for (int i = 0; i < preDokument.Produkty.Count; i++)
            {
                // Progress is reported with the 1-based position and the total line count, so a
                // three-line file reports 1/3, 2/3 and 3/3.
                Worker?.ReportProgress(-1, new WiadomoscLoga(i + 1, preDokument.Produkty.Count, "Sprawdzanie towarów z pliku"));
                // A stop request is checked at the start of each product line, so cancelling
                // interrupts the loop between items.
                if (Worker?.CancellationPending ?? false)
                {
                    throw new Exception("Zatrzymano przez użytkownika");
                }
                Asortyment asortyment = null;
                try
                {
                    asortyment = ZnajdzTowar(preDokument.Produkty[i].Towar);
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas wyszukiwania asortymentu: " + e.Message);
                }
                if (asortyment == null) //nie znaleziono towaru
                {
                    // With RodzajAsor set to Brak, missing items are never created. Each one is
                    // logged and marks the document as not addable, but the loop still continues
                    // so every missing item is listed.
                    if (Ustawienia.RodzajAsor == ERodzajAsor.Brak) //nie dodajemy brakujących
                    {
                        czyDodacDokument = false;
                        Worker?.ReportProgress(Funkcje.LiczProcent(i, preDokument.Produkty.Count), new WiadomoscLoga("Nie znaleziono w Subiekcie towaru: [" + preDokument.Produkty[i].Towar.Symbol + "] " + preDokument.Produkty[i].Towar.Nazwa));
                    }
                    else //dodajemy brakujący
                    {
                        // In demo mode only indices 0 to 2 may have items created. With five
                        // lines, missing items at indices 3 and 4 are only logged as skipped.
                        // Skipping leaves czyDodacDokument unchanged, so the document itself is
                        // not blocked by it.
                        if (demo && i > 2)
                        {
                            Worker?.ReportProgress(Funkcje.LiczProcent(i, preDokument.Produkty.Count), new WiadomoscLoga("Wersja testowa - pominięto dodawanie [" + preDokument.Produkty[i].Towar.Symbol + "]"));
                        }
                        else
                        {
                            try
                            {
                                // A failed creation blocks the document but not the loop, so later
                                // lines are still checked and reported.
                                DodajTowar(preDokument.Produkty[i].Towar);
                            }
                            catch (Exception e)
                            {
                                czyDodacDokument = false;
                                Worker?.ReportProgress(Funkcje.LiczProcent(i, preDokument.Produkty.Count), new WiadomoscLoga("Błąd podczas dodawania towaru [" + preDokument.Produkty[i].Towar.Symbol + "]: " + e.Message));
                            }
                        }
                    }
                }
            }
            // Raised once, after all lines are checked, so the log already holds every problem
            // line before this error appears.
            if (!czyDodacDokument)
            {
                throw new Exception("Nie można dodać dokumentu ze względu na brakujące kartoteki w Subiekcie");
            }
            if (preDokument.TypDokumentu == null)
            {
                preDokument.TypDokumentu = Ustawienia.DomyslnyTypDokumentu;
            }
            // The document is held as dynamic because each branch creates a different interface
            // type. Later steps such as Dane.OperacjePrzeliczaniaPozycji, Zapisz and Dispose are
            // bound at run time.
            dynamic dokument = null;
            // Each case creates the matching document, sets the party as seller or buyer, copies
            // dates and the file's number, and maps the configured status. A status setting that
            // matches none of a case's branches leaves the status the document was created with.
            switch (preDokument.TypDokumentu)
            {
                #region PrzyjecieZewnetrzne
                //Faktura zakupu
                case ETypDokumentu_HandloMag.Faktura_VAT_Zakupu:
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IDokumentZakupu;
                    IDokumentZakupu dokumentZakupu = dokument as IDokumentZakupu;
                    // For a purchase invoice, the file's creation date fills the issue, entry and
                    // sale dates. A delivery date then replaces the sale date and also becomes the
                    // warehouse date.
                    dokumentZakupu.Dane.PodmiotSprzedawca(podmiot);
                    dokumentZakupu.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    dokumentZakupu.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    dokumentZakupu.Dane.DataSprzedazy = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        dokumentZakupu.Dane.DataSprzedazy = (DateTime)preDokument.DataDostawy;
                        dokumentZakupu.Dane.DataMagazynowa = preDokument.DataDostawy;
                    }
                    // PodajNumer, the supplier's own number from the file, becomes the external
                    // number.
                    dokumentZakupu.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    // StatusDokumentuZak picks one of three purchase statuses: received, deferred
                    // receipt, or without receipt.
                    if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.P_Przyjety)
                    {
                        dokumentZakupu.Dane.StatusDokumentu = statusyDD.Zakup_PrzyjetoOdebrano;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.O_Odlozony)
                    {
                        dokumentZakupu.Dane.StatusDokumentu = statusyDD.Zakup_OdlozoneOdebranie;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.B_Blokada)
                    {
                        dokumentZakupu.Dane.StatusDokumentu = statusyDD.Zakup_BezPrzyjecia;
                    }
                    break;

                //Przyjęcia zewnętrzne
                case ETypDokumentu_HandloMag.Przyjecie_Zewnetrzne:
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IPrzyjecieZewnetrzne;
                    IPrzyjecieZewnetrzne przyjecieZewnetrzne = dokument as IPrzyjecieZewnetrzne;
                    // A goods receipt takes the counterparty as seller. A delivery date replaces
                    // the issue date, so the issue date records when goods arrived rather than
                    // when the file was made.
                    przyjecieZewnetrzne.Dane.PodmiotSprzedawca(podmiot);
                    przyjecieZewnetrzne.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    przyjecieZewnetrzne.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        przyjecieZewnetrzne.Dane.DataWydaniaWystawienia = (DateTime)preDokument.DataDostawy;
                    }
                    przyjecieZewnetrzne.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    // This uses the same purchase status setting as the invoice, but maps it to
                    // receipt statuses: received goods, deferred, or voided.
                    if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.P_Przyjety)
                    {
                        przyjecieZewnetrzne.Dane.StatusDokumentu = statusyDD.Przychod_PrzyjetyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.O_Odlozony)
                    {
                        przyjecieZewnetrzne.Dane.StatusDokumentu = statusyDD.Przychod_Odlozony;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.B_Blokada)
                    {
                        przyjecieZewnetrzne.Dane.StatusDokumentu = statusyDD.Przychod_Uniewazniony;
                    }
                    break;

                //Zwrot od klienta
                case ETypDokumentu_HandloMag.Zwrot_Od_Klienta:
                    // A return from a client is built like a goods receipt. It uses the same
                    // interface, the counterparty set as seller, the same date rule and the same
                    // status mapping.
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IPrzyjecieZewnetrzne;
                    IPrzyjecieZewnetrzne zwrotOdKlienta = dokument as IPrzyjecieZewnetrzne;
                    zwrotOdKlienta.Dane.PodmiotSprzedawca(podmiot);
                    zwrotOdKlienta.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    zwrotOdKlienta.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        zwrotOdKlienta.Dane.DataWydaniaWystawienia = (DateTime)preDokument.DataDostawy;
                    }
                    zwrotOdKlienta.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.P_Przyjety)
                    {
                        zwrotOdKlienta.Dane.StatusDokumentu = statusyDD.Przychod_PrzyjetyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.O_Odlozony)
                    {
                        zwrotOdKlienta.Dane.StatusDokumentu = statusyDD.Przychod_Odlozony;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.B_Blokada)
                    {
                        zwrotOdKlienta.Dane.StatusDokumentu = statusyDD.Przychod_Uniewazniony;
                    }
                    break;

                //Zamówienie do dostawcy
                case ETypDokumentu_HandloMag.Zamowienie_Do_Dostawcy:
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IZamowienieDoDostawcy;
                    IZamowienieDoDostawcy zamowienieDoDostawcy = dokument as IZamowienieDoDostawcy;
                    // A supplier order takes the party through a plain property rather than a
                    // seller method. No status is mapped, so the order keeps the status it was
                    // created with.
                    zamowienieDoDostawcy.Dane.Podmiot = podmiot;
                    zamowienieDoDostawcy.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    zamowienieDoDostawcy.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        zamowienieDoDostawcy.Dane.DataWydaniaWystawienia = (DateTime)preDokument.DataDostawy;
                    }
                    zamowienieDoDostawcy.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    break;
                #endregion

                #region WydanieZewnetrzne
                case ETypDokumentu_HandloMag.Faktura_VAT_Sprzedazy:
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IDokumentSprzedazy;
                    IDokumentSprzedazy dokumentSprzedazy = dokument as IDokumentSprzedazy;
                    // Sales invoices set the counterparty as buyer. The creation date fills the
                    // entry and sale dates. A delivery date replaces the sale date and also sets
                    // the warehouse date.
                    dokumentSprzedazy.Dane.PodmiotNabywca(podmiot);
                    dokumentSprzedazy.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    dokumentSprzedazy.Dane.DataSprzedazy = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        dokumentSprzedazy.Dane.DataSprzedazy = (DateTime)preDokument.DataDostawy;
                        dokumentSprzedazy.Dane.DataMagazynowa = preDokument.DataDostawy;
                    }
                    // StatusDokumentuSp picks one of five sales statuses: issued, full delivery
                    // reservation, partial delivery reservation, deferred, or without issue.
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        dokumentSprzedazy.Dane.StatusDokumentu = statusyDD.Sprzedaz_WydanoWykonano;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        dokumentSprzedazy.Dane.StatusDokumentu = statusyDD.Sprzedaz_RezerwowaneDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        dokumentSprzedazy.Dane.StatusDokumentu = statusyDD.Sprzedaz_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        dokumentSprzedazy.Dane.StatusDokumentu = statusyDD.Sprzedaz_OdlozoneWykonanie;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        dokumentSprzedazy.Dane.StatusDokumentu = statusyDD.Sprzedaz_BezWydania;
                    }
                    break;

                case ETypDokumentu_HandloMag.Paragon:
                    // A receipt uses the same sales interface, date rule and status mapping as the
                    // sales invoice.
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IDokumentSprzedazy;
                    IDokumentSprzedazy paragon = dokument as IDokumentSprzedazy;
                    paragon.Dane.PodmiotNabywca(podmiot);
                    paragon.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    paragon.Dane.DataSprzedazy = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        paragon.Dane.DataMagazynowa = preDokument.DataDostawy;
                        paragon.Dane.DataSprzedazy = (DateTime)preDokument.DataDostawy;
                    }
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        paragon.Dane.StatusDokumentu = statusyDD.Sprzedaz_WydanoWykonano;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        paragon.Dane.StatusDokumentu = statusyDD.Sprzedaz_RezerwowaneDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        paragon.Dane.StatusDokumentu = statusyDD.Sprzedaz_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        paragon.Dane.StatusDokumentu = statusyDD.Sprzedaz_OdlozoneWykonanie;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        paragon.Dane.StatusDokumentu = statusyDD.Sprzedaz_BezWydania;
                    }
                    break;

                case ETypDokumentu_HandloMag.Zamowienie_Od_Klienta:
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IZamowienieOdKlienta;
                    IZamowienieOdKlienta zamowienieOdKlienta = dokument as IZamowienieOdKlienta;
                    // A client order sets the counterparty as buyer. A delivery date replaces only
                    // the issue date, and the sale date stays at the creation date.
                    zamowienieOdKlienta.Dane.PodmiotNabywca(podmiot);
                    zamowienieOdKlienta.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    zamowienieOdKlienta.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    zamowienieOdKlienta.Dane.DataSprzedazy = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        zamowienieOdKlienta.Dane.DataWydaniaWystawienia = (DateTime)preDokument.DataDostawy;
                    }
                    zamowienieOdKlienta.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    // Client orders have their own status setting, StatusDokumentuZk, with six
                    // values running from no reservation through stock reservation to closed or
                    // cancelled.
                    if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.B_BezRezerwacji)
                    {
                        zamowienieOdKlienta.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_BezRezerwacji;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.R_PelnaRezerwacjaDostaw)
                    {
                        zamowienieOdKlienta.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_RezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.C_CzesciowaRezerwacjaDostaw)
                    {
                        zamowienieOdKlienta.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.S_RezerwacjaStanu)
                    {
                        zamowienieOdKlienta.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_RezerwacjaStanu;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.Z_Zrealizowane)
                    {
                        zamowienieOdKlienta.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_Zamkniete;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.A_Anulowane)
                    {
                        zamowienieOdKlienta.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_Anulowane;
                    }
                    break;
                #endregion
                
                #region DokumentyRozchodu
                case ETypDokumentu_HandloMag.Oferta_Sprzedazy:
                    // A sales offer is handled through the client-order interface. Its delivery
                    // date goes to TerminRealizacji, not to any of the issue dates. Its status
                    // comes from the same setting as client orders.
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IZamowienieOdKlienta;
                    IZamowienieOdKlienta ofertaSprzedazy = dokument as IZamowienieOdKlienta;
                    ofertaSprzedazy.Dane.PodmiotNabywca(podmiot);
                    ofertaSprzedazy.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    ofertaSprzedazy.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    ofertaSprzedazy.Dane.DataSprzedazy = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        ofertaSprzedazy.Dane.TerminRealizacji = (DateTime)preDokument.DataDostawy;
                    }
                    ofertaSprzedazy.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.B_BezRezerwacji)
                    {
                        ofertaSprzedazy.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_BezRezerwacji;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.R_PelnaRezerwacjaDostaw)
                    {
                        ofertaSprzedazy.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_RezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.C_CzesciowaRezerwacjaDostaw)
                    {
                        ofertaSprzedazy.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.S_RezerwacjaStanu)
                    {
                        ofertaSprzedazy.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_RezerwacjaStanu;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.Z_Zrealizowane)
                    {
                        ofertaSprzedazy.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_Zamkniete;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.A_Anulowane)
                    {
                        ofertaSprzedazy.Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_Anulowane;
                    }
                    break;

                case ETypDokumentu_HandloMag.Wydanie_Zewnetrzne:
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IWydanieZewnetrzne;
                    IWydanieZewnetrzne wydanieZewnetrzne = dokument as IWydanieZewnetrzne;
                    // A goods issue sets the counterparty as buyer. A delivery date replaces the
                    // issue date. The sales status setting is mapped onto issue statuses rather
                    // than invoice statuses.
                    wydanieZewnetrzne.Dane.PodmiotNabywca(podmiot);
                    wydanieZewnetrzne.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    wydanieZewnetrzne.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        wydanieZewnetrzne.Dane.DataWydaniaWystawienia = (DateTime)preDokument.DataDostawy;
                    }
                    wydanieZewnetrzne.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        wydanieZewnetrzne.Dane.StatusDokumentu = statusyDD.Rozchod_WydanyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        wydanieZewnetrzne.Dane.StatusDokumentu = statusyDD.Rozchod_RezerwowaneDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        wydanieZewnetrzne.Dane.StatusDokumentu = statusyDD.Rozchod_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        wydanieZewnetrzne.Dane.StatusDokumentu = statusyDD.Rozchod_Odlozony;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        wydanieZewnetrzne.Dane.StatusDokumentu = statusyDD.Rozchod_Uniewazniony;
                    }
                    break;

                case ETypDokumentu_HandloMag.Zwrot_Do_Dostawcy:
                    // A return to a supplier is built exactly like a goods issue. It uses the same
                    // interface, the counterparty set as buyer, and the same status mapping.
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IWydanieZewnetrzne;
                    IWydanieZewnetrzne zwrotDoDostawcy = dokument as IWydanieZewnetrzne;
                    zwrotDoDostawcy.Dane.PodmiotNabywca(podmiot);
                    zwrotDoDostawcy.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    zwrotDoDostawcy.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        zwrotDoDostawcy.Dane.DataWydaniaWystawienia = (DateTime)preDokument.DataDostawy;
                    }
                    zwrotDoDostawcy.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        zwrotDoDostawcy.Dane.StatusDokumentu = statusyDD.Rozchod_WydanyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        zwrotDoDostawcy.Dane.StatusDokumentu = statusyDD.Rozchod_RezerwowaneDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        zwrotDoDostawcy.Dane.StatusDokumentu = statusyDD.Rozchod_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        zwrotDoDostawcy.Dane.StatusDokumentu = statusyDD.Rozchod_Odlozony;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        zwrotDoDostawcy.Dane.StatusDokumentu = statusyDD.Rozchod_Uniewazniony;
                    }
                    break;

                case ETypDokumentu_HandloMag.Rezerwacja:
                    // A reservation uses the sales interface and maps no status, so it keeps the
                    // status it was created with. A delivery date replaces the issue date.
                    dokument = UtworzDokument(preDokument.TypDokumentu.Value) as IDokumentSprzedazy;
                    IDokumentSprzedazy rezerwacja = dokument as IDokumentSprzedazy;
                    rezerwacja.Dane.PodmiotNabywca(podmiot);
                    rezerwacja.Dane.DataWydaniaWystawienia = preDokument.DataUtworzenia;
                    rezerwacja.Dane.DataWprowadzenia = preDokument.DataUtworzenia;
                    rezerwacja.Dane.DataSprzedazy = preDokument.DataUtworzenia;
                    if (preDokument.DataDostawy != null)
                    {
                        rezerwacja.Dane.DataWydaniaWystawienia = (DateTime)preDokument.DataDostawy;
                    }
                    rezerwacja.Dane.NumerZewnetrzny = preDokument.PodajNumer;
                    break;
                    #endregion
            }
            // Any type without a case above leaves dokument null, and that is reported here as an
            // unrecognised document type.
            if (dokument == null)
            {
                throw new Exception("Nierozpoznany typ dokumentu");
            }

            try
            {
                // The setting selects one of two fixed calculation-mode identifiers. Because
                // dokument is dynamic, a type without this property throws at run time. The empty
                // catches swallow that, and the document keeps its default mode.
                if (Ustawienia.DokumentLiczonyOdNetto)
                {
                    try
                    {
                        dokument.Dane.OperacjePrzeliczaniaPozycji = new Guid("1A2B199C-38D5-4E2D-94AC-9D9F63D2CD12"); //preferuj pole netto
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    try
                    {
                        dokument.Dane.OperacjePrzeliczaniaPozycji = new Guid("7995085B-2B24-4020-8607-6085D018B509"); //preferuj pole brutto
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            // Positions, warehouse and branch are applied only after the header is complete.
            // Cancellation is checked again afterwards, so a stop request here prevents the save.
            // A stop or a failure here releases the document.
            try
            {
                // The stop check comes after preparation because PrzygotujDokument can take a long
                // time on many lines. A request made during it is still honoured before Zapisz is
                // called.
                PrzygotujDokument(demo, dokument, preDokument, magazyn, jednostkaOrganizacyjna);
                if (Worker?.CancellationPending ?? false)
                {
                    throw new Exception("Zatrzymano przez użytkownika");
                }
            }
            catch
            {
                dokument.Dispose();
                // A bare throw re-raises the original exception, so the caller sees the real error
                // from preparation or the stop message, with no wrapping.
                throw;
            }

            // Zapisz returns false when the document fails validation. The errors are written out
            // before Dispose, and their text from Rozszerzenia.getBledy() goes into the exception
            // together with the file's number.
            if (dokument.Zapisz() == false)
            {
                (dokument as IObiektBiznesowy).WypiszBledy();
                dokument.Dispose();
                throw new Exception("Błąd zapisu dokumentu " + preDokument.PodajNumer + ": " + Rozszerzenia.getBledy());
            }
            // The signature is read before Dispose because it comes from the live document object.
            // It is the value returned to the caller as the saved document's number.
            string numer = dokument.Dane.NumerWewnetrzny.PelnaSygnatura;
            dokument.Dispose();
            return numer;
        }
    }
}
