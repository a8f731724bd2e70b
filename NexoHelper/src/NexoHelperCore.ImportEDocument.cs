/*
 * Imports one parsed electronic document as a new commercial or warehouse document and returns the
 * saved document's full internal number. ImportujDokument works in a fixed order. It resolves the
 * branch and warehouse, then picks the counterparty and payer from the file or from settings,
 * finding, adding or updating them. It rejects a duplicate, makes sure every line has a product
 * record, builds the document for the file's type, fills its lines through PrzygotujDokument and
 * saves it. Settings in Ustawienia steer most choices, and the shared Worker, when set, receives
 * progress and error messages and can request cancellation.
 */
using System;
using System.Linq;
using zenrilor.PreEncjeERP;
using erpLinker_EDI_XML;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// The demo flag limits product creation: in the item loop, only positions at index 0 to 2
        /// may add a missing product record, and the flag is also handed to PrzygotujDokument. On
        /// every failure path the method throws instead of returning, and the message names the
        /// step that failed.
        /// </summary>
        public static string ImportujDokument(EDocument eDocument, bool demo)
        {
            // The branch is resolved first, by the configured symbol, and is used only later, when
            // it is passed to PrzygotujDokument.
            JednostkaOrganizacyjna OJ = ZnajdzJednostkeOrganizacyjna(Ustawienia.OddzialSymbol);
            // The configured warehouse symbol is the default, and the file's own warehouse wins
            // only when overriding is off and the file value is not blank. Example: with
            // configured "MAG", file "B2" and MagazynNadpisuj false, the result is "B2"; with
            // MagazynNadpisuj true, or a file value of "  ", it stays "MAG".
            string szukanyMagazyn = Ustawienia.MagazynSymbol;
            if (!Ustawienia.MagazynNadpisuj && !string.IsNullOrWhiteSpace(eDocument.Warehouse))
            {
                szukanyMagazyn = eDocument.Warehouse;
            }
            // Symbols are compared after lowering both sides, so "mag" matches "MAG", and if
            // several match, the first one returned is used. A missing warehouse stops the import
            // before any subject or product is touched.
            InsERT.Moria.ModelDanych.Magazyn Magazynek = magazynyManager.Dane.Wszystkie().Where((m) => m.Symbol.ToLower() == szukanyMagazyn.ToLower()).FirstOrDefault();
            if (Magazynek == null) throw new Exception($"Nie znaleziono magazynu \"{szukanyMagazyn}\"");
            Podmiot Kontrahent = null;
            AddressData KontrahentData = null;
            Podmiot Platnik = null;
            AddressData PlatnikData = null;
            // A document without a type gets the configured default here, so the .Value reads
            // below and the switch further down work on the converted default.
            eDocument.Type = eDocument.Type ?? KonwertujTyp(Ustawienia.DomyslnyTypDokumentu);
            // For outgoing types the counterparty is the buyer, falling back to the delivery
            // address and then the payer when the previous one reports IsEmpty. A null Buyer does
            // not fall back: null?.IsEmpty() gives null, null == true is false, so KontrahentData
            // stays null. Incoming types take the seller with no fallback.
            if (CzyTypDokWychodzacy(eDocument.Type.Value))
            {
                KontrahentData = eDocument.Buyer;
                if (KontrahentData?.IsEmpty() == true)
                {
                    KontrahentData = eDocument.DeliveryAddress;
                }
                if (KontrahentData?.IsEmpty() == true)
                {
                    KontrahentData = eDocument.Payer;
                }
            }
            else
            {
                KontrahentData = eDocument.Seller;
            }
            //--------------------------------------------------------
            // Kontrahent
            if (!string.IsNullOrWhiteSpace(Ustawienia.UstawiajPodmiotOSymbolu))
            {
                // When a fixed subject symbol is configured, it replaces whatever the file says:
                // the file data is not searched, added or updated, though KontrahentData is still
                // passed to PrzygotujDokument later. The lookup uses
                // ERozpoznajKontrahentaWg.Dowolny as its criterion.
                try
                {
                    Kontrahent = ZnajdzPodmiot(Ustawienia.UstawiajPodmiotOSymbolu, ERozpoznajKontrahentaWg.Dowolny);
                }
                catch (Exception ex)
                {
                    // The new exception carries only the inner message text, prefixed with the
                    // step that failed; the same pattern repeats for every lookup and add below.
                    throw new Exception($"Błąd podczas wyszukiwania podmiotu: {ex.Message}");
                }
                if (Kontrahent == null) throw new Exception($"Nie znaleziono podmiotu w bazie Subiekta podmiotu \"{Ustawienia.UstawiajPodmiotOSymbolu}\"");
            }
            else
            {
                // Missing counterparty data is fatal only for types where CzyWymagaPodmiotu says a
                // subject is required. Otherwise Kontrahent stays null, and that null is what the
                // duplicate check and the document header receive.
                if (KontrahentData == null && CzyWymagaPodmiotu(eDocument.Type.Value))
                {
                    throw new Exception($"Brak danych kontrahenta w pliku");
                }
                if (KontrahentData != null)
                {
                    // ClearData runs once, before the lookup, so the search, a newly added record
                    // and an update all work from the data as that call leaves it.
                    KontrahentData.ClearData();
                    try
                    {
                        Kontrahent = ZnajdzKontrahenta(KontrahentData);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception($"Błąd podczas wyszukiwania kontrahenta: {ex.Message}");
                    }
                    // When no match is found, a new subject is created from the file data; a
                    // failure there aborts the import, unlike an update failure below.
                    if (Kontrahent == null)
                    {
                        try
                        {
                            Kontrahent = DodajPodmiot(KontrahentData);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception($"Błąd podczas dodawania kontrahenta: {ex.Message}");
                        }
                    }
                    else
                    {
                        try
                        {
                            // An existing subject is updated only when updating is enabled and the
                            // file gives a real name; a blank name or the literal "---" skips the
                            // update. Example: the name "---" with AktualizujKontrahentow true
                            // leaves the stored subject as found.
                            if (!string.IsNullOrWhiteSpace(PobierzNazweAddressData(KontrahentData)) && PobierzNazweAddressData(KontrahentData) != "---" && Ustawienia.AktualizujKontrahentow)
                            {
                                // If AktualizujPodmiot throws, this assignment never happens, so
                                // Kontrahent keeps the subject found by the lookup. The error is
                                // only logged through Worker, and the import goes on.
                                Kontrahent = AktualizujPodmiot(KontrahentData, Kontrahent);
                            }
                        }
                        catch (Exception ex) { Worker?.ReportProgress(0, new WiadomoscLoga($"Błąd podczas aktualizacji kontrahenta: {ex.Message}", ERodzajInfo.Error)); }
                    }
                }
            }
            // Płatnik
            PlatnikData = eDocument.Payer;
            // The payer is always taken from the file's Payer, even when a fixed subject symbol is
            // set, and goes through the same find, add or update steps as the counterparty. Only
            // some document types below attach it.
            if (PlatnikData != null)
            {
                PlatnikData.ClearData();
                try
                {
                    Platnik = ZnajdzKontrahenta(PlatnikData);
                }
                catch (Exception ex)
                {
                    throw new Exception($"Błąd podczas wyszukiwania płatnika: {ex.Message}");
                }
                if (Platnik == null)
                {
                    try
                    {
                        Platnik = DodajPodmiot(PlatnikData);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception($"Błąd podczas dodawania płatnika: {ex.Message}");
                    }
                }
                else
                {
                    // As with the counterparty, a failed update is only logged, and Platnik keeps
                    // the payer found by the lookup.
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(PobierzNazweAddressData(PlatnikData)) && PobierzNazweAddressData(PlatnikData) != "---" && Ustawienia.AktualizujKontrahentow)
                        {
                            Platnik = AktualizujPodmiot(PlatnikData, Platnik);
                        }
                    }
                    catch (Exception ex) { if (Worker != null) Worker.ReportProgress(0, new WiadomoscLoga($"Błąd podczas aktualizacji płatnika: {ex.Message}", ERodzajInfo.Error)); }
                }
            }
            //--------------------------------------------------------
            string istniejacyNumer = SprawdzCzyIstniejeDokument(eDocument, Kontrahent, Magazynek);
            // The duplicate check runs before any product is created, so a rejected document adds
            // no product records. It is given the file document, the counterparty and the
            // warehouse, and a non-empty result is the existing document's number.
            if (istniejacyNumer.IsNotEmpty()) throw new Exception($"Istnieje już dokument od tego kontrahenta z tym numerem i na tym samym magazynie: {istniejacyNumer}");
            // CzyMaTowary collects failures over the whole loop, so every missing or failed
            // product is logged before a single exception at the end stops the import.
            bool CzyMaTowary = true;
            //--------------------------------------------------------
            // Dodaję koszty transportu jako jako towar
            try
            {
                // A shipping cost above zero becomes an extra line of type Shipping, with quantity
                // 1 and the cost as the gross amount. The carrier name, or "Transport" when it is
                // blank, serves as SKU, name and description. Because the line is added before the
                // product loop, it is checked and, if needed, created like any other item. Any
                // exception while building it is ignored, and the import goes on without that
                // line.
                if (eDocument.Shipping?.Costs != null && eDocument.Shipping.Costs > 0)
                {
                    var nazwa = !string.IsNullOrWhiteSpace(eDocument.Shipping.Carrier) ? eDocument.Shipping.Carrier : "Transport";
                    var pozycja = new DocumentItem
                    {
                        Type = EDocumentItemType.Shipping,
                        AmountWithTax = eDocument.Shipping.Costs,
                        Description = nazwa,
                        SKU = nazwa,
                        Name = nazwa,
                        Quantity = 1
                    };
                    eDocument.Items.Add(pozycja);
                }
            }
            catch (Exception)
            {
            }

            //--------------------------------------------------------
            // Porównanie towarów
            for (int i = 0; i < eDocument.Items.Count; i++)
            {
                // The position is reported 1-based; for example, the first of 5 items is sent as 1
                // of 5. Cancellation is checked once per item, before its lookup.
                Worker?.ReportProgress(-1, new WiadomoscLoga(i + 1, eDocument.Items.Count, "Sprawdzanie towarów z pliku"));
                if (Worker?.CancellationPending == true) throw new Exception($"Zatrzymano przez użytkownika");
                Asortyment PorownanyAsor = null;
                try
                {
                    // A lookup error aborts the whole import at once, unlike a missing product,
                    // which is only logged and counted.
                    PorownanyAsor = ZnajdzTowar(eDocument.Items[i]);
                }
                catch (Exception ex)
                {
                    throw new Exception("Błąd podczas wyszukiwania asortymentu (poz. nr: " + (i + 1) + $"): {ex.Message}");
                }
                if (PorownanyAsor == null)
                {
                    // With ERodzajAsor.Brak no product is created: a missing item is logged as an
                    // error and marks the import as failed.
                    if (Ustawienia.RodzajAsor == ERodzajAsor.Brak)
                    {
                        CzyMaTowary = false;
                        Worker?.ReportProgress(Funkcje.LiczProcent(i, eDocument.Items.Count), new WiadomoscLoga($"Nie znaleziono w Subiekcie towaru: [{eDocument.Items[i].SKU}] {eDocument.Items[i].Name}", ERodzajInfo.Error));
                    }
                    else
                    {
                        // In demo mode only items at index 0, 1 and 2 may get a new product
                        // record. From the fourth item on, a missing product is logged and skipped
                        // without setting CzyMaTowary to false, so the import does not fail
                        // because of it. Example: with 6 missing items and demo true, items 1 to 3
                        // are created and items 4 to 6 are only logged.
                        if (demo && i > 2) // Wersja testowa
                        {
                            Worker?.ReportProgress(Funkcje.LiczProcent(i, eDocument.Items.Count), new WiadomoscLoga($"Wersja testowa - pominięto dodawanie [{eDocument.Items[i].SKU}]", ERodzajInfo.Error));
                            continue;
                        }
                        try
                        {
                            // A failed add is logged and counted rather than thrown, so the
                            // remaining items are still checked.
                            DodajTowar(eDocument.Items[i]);
                        }
                        catch (Exception ex)
                        {
                            CzyMaTowary = false;
                            Worker?.ReportProgress(Funkcje.LiczProcent(i, eDocument.Items.Count), new WiadomoscLoga($"Błąd podczas dodawania towaru [{eDocument.Items[i].SKU}]: {ex.Message}", ERodzajInfo.Error));
                        }
                    }
                }
            }
            // This is reached after every item has been checked. One missing or failed item is
            // enough to stop the import here, before any document is created.
            if (!CzyMaTowary) throw new Exception($"Nie można dodać dokumentu ze względu na brakujące kartoteki w Subiekcie");
            if (eDocument.Type == null) eDocument.Type = KonwertujTyp(Ustawienia.DomyslnyTypDokumentu);

            //---------------------------------------------------------
            //--------------------------DOKUMENT-----------------------
            //---------------------------------------------------------
            dynamic dokument = null;

            // dokument is dynamic so the shared steps after the switch (recalculation mode,
            // PrzygotujDokument, Zapisz, NumerWewnetrzny) can run on whichever interface each case
            // created. Each case creates the document through UtworzDokument and sets the subject,
            // dates and mostly an external number, then maps the configured status. A setting
            // value with no matching branch leaves whatever status UtworzDokument gave.
            switch (eDocument.Type)
            {
                // Purchase: the counterparty is set as seller, and all three dates start at the
                // creation date. A delivery date, when present, moves both the sale date and the
                // warehouse date. No payer is attached.
                case EDocumentType.Purchase:
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DZ_PZ) as IDokumentZakupu;
                    IDokumentZakupu pz = dokument as IDokumentZakupu;
                    pz.Dane.PodmiotSprzedawca(Kontrahent);
                    pz.Dane.DataWydaniaWystawienia = eDocument.CreationDateField;
                    pz.Dane.DataWprowadzenia = eDocument.CreationDateField;
                    pz.Dane.DataSprzedazy = eDocument.CreationDateField;
                    if (eDocument.DeliveryDateField != null)
                    {
                        pz.Dane.DataSprzedazy = eDocument.DeliveryDateField.Value;
                        pz.Dane.DataMagazynowa = eDocument.DeliveryDateField.Value;
                    }
                    pz.Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                    if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.P_Przyjety)
                    {
                        pz.Dane.StatusDokumentu = statusyDD.Zakup_PrzyjetoOdebrano;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.O_Odlozony)
                    {
                        pz.Dane.StatusDokumentu = statusyDD.Zakup_OdlozoneOdebranie;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.B_Blokada)
                    {
                        pz.Dane.StatusDokumentu = statusyDD.Zakup_BezPrzyjecia;
                    }
                    break;
                // Receipt: a delivery date replaces the issue date set just above. No payer is
                // attached and no sale date is set.
                case EDocumentType.Receipt:
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DZ_PZ_Zewn) as IPrzyjecieZewnetrzne;
                    ((dokument as IPrzyjecieZewnetrzne).Dane).PodmiotSprzedawca(Kontrahent);
                    (dokument as IPrzyjecieZewnetrzne).Dane.DataWydaniaWystawienia = eDocument.CreationDateField;
                    (dokument as IPrzyjecieZewnetrzne).Dane.DataWprowadzenia = eDocument.CreationDateField;
                    if (eDocument.DeliveryDateField != null)
                    {
                        (dokument as IPrzyjecieZewnetrzne).Dane.DataWydaniaWystawienia = eDocument.DeliveryDateField.Value;
                    }
                    (dokument as IPrzyjecieZewnetrzne).Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                    if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.P_Przyjety)
                    {
                        (dokument as IPrzyjecieZewnetrzne).Dane.StatusDokumentu = statusyDD.Przychod_PrzyjetyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.O_Odlozony)
                    {
                        (dokument as IPrzyjecieZewnetrzne).Dane.StatusDokumentu = statusyDD.Przychod_Odlozony;
                    }
                    else if (Ustawienia.StatusDokumentuZak == EStatusDokumentuZak.B_Blokada)
                    {
                        (dokument as IPrzyjecieZewnetrzne).Dane.StatusDokumentu = statusyDD.Przychod_Uniewazniony;
                    }
                    break;
                // Order: the payer is attached only when one was resolved and the document reports
                // CzyPosiadaPlatnika; the first entry of the payer's Historia is what gets
                // assigned. No status is set in this case.
                case EDocumentType.Order:
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DZ_ZO) as IZamowienieDoDostawcy;
                    (dokument as IZamowienieDoDostawcy).Dane.Podmiot = Kontrahent;
                    if (Platnik != null && (dokument as IZamowienieDoDostawcy).Dane.CzyPosiadaPlatnika())
                        (dokument as IZamowienieDoDostawcy).Dane.Platnik = Platnik.Historia.FirstOrDefault();
                    (dokument as IZamowienieDoDostawcy).Dane.DataWydaniaWystawienia = eDocument.CreationDateField;
                    (dokument as IZamowienieDoDostawcy).Dane.DataWprowadzenia = eDocument.CreationDateField;
                    if (eDocument.DeliveryDateField != null)
                    {
                        (dokument as IZamowienieDoDostawcy).Dane.DataWydaniaWystawienia = eDocument.DeliveryDateField.Value;
                    }
                    (dokument as IZamowienieDoDostawcy).Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                    break;
                // Invoice: only the entry and sale dates are set, not the issue date. A delivery
                // date overrides the sale date and also sets the warehouse date. No external
                // number is set in this case.
                case EDocumentType.Invoice: // Faktura
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DS_FS) as IDokumentSprzedazy;
                    (dokument as IDokumentSprzedazy).Dane.PodmiotNabywca(Kontrahent);
                    if (Platnik != null)
                        (dokument as IDokumentSprzedazy).Dane.Platnik = Platnik.Historia.FirstOrDefault();
                    (dokument as IDokumentSprzedazy).Dane.DataWprowadzenia = eDocument.CreationDateField;
                    (dokument as IDokumentSprzedazy).Dane.DataSprzedazy = eDocument.CreationDateField;
                    if (eDocument.DeliveryDateField != null)
                    {
                        (dokument as IDokumentSprzedazy).Dane.DataSprzedazy = eDocument.DeliveryDateField.Value;
                        (dokument as IDokumentSprzedazy).Dane.DataMagazynowa = eDocument.DeliveryDateField.Value;
                    }
                    // The sales setting maps W, R, C, O and B each to one sales status; any other
                    // value keeps the default.
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_WydanoWykonano;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_RezerwowaneDostawy;

                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_OdlozoneWykonanie;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_BezWydania;
                    }
                    break;
                // SalesOrder: a delivery date replaces the issue date, while the sale date keeps
                // the creation date.
                case EDocumentType.SalesOrder: // Zamówienie od odbiorcy
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DS_ZK) as IZamowienieOdKlienta;
                    (dokument as IZamowienieOdKlienta).Dane.PodmiotNabywca(Kontrahent);
                    if (Platnik != null)
                        (dokument as IZamowienieOdKlienta).Dane.Platnik = Platnik.Historia.FirstOrDefault();
                    (dokument as IZamowienieOdKlienta).Dane.DataWydaniaWystawienia = eDocument.CreationDateField;
                    (dokument as IZamowienieOdKlienta).Dane.DataWprowadzenia = eDocument.CreationDateField;
                    (dokument as IZamowienieOdKlienta).Dane.DataSprzedazy = eDocument.CreationDateField;
                    if (eDocument.DeliveryDateField != null)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.DataWydaniaWystawienia = eDocument.DeliveryDateField.Value;
                    }
                    (dokument as IZamowienieOdKlienta).Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                    // The StatusDokumentuZk setting is used here, not the sales one, and B, R, C,
                    // S, Z and A each map to one order status.
                    if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.B_BezRezerwacji)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_BezRezerwacji;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.R_PelnaRezerwacjaDostaw)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_RezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.C_CzesciowaRezerwacjaDostaw)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.S_RezerwacjaStanu)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_RezerwacjaStanu;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.Z_Zrealizowane)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_Zamkniete;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.A_Anulowane)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_Anulowane;
                    }
                    break;
                // Quote: when the file has a Buyer object, even an empty one, the document is
                // created with the subject and payer. Without one, a different document type is
                // created and neither Kontrahent nor Platnik is attached, even if they were
                // resolved from the delivery address or the payer. No external number is set in
                // either branch.
                case EDocumentType.Quote: // Oferta
                    if (eDocument.Buyer != null)
                    {
                        dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DS_PA) as IDokumentSprzedazy;
                        (dokument as IDokumentSprzedazy).Dane.PodmiotNabywca(Kontrahent);
                        if (Platnik != null)
                            (dokument as IDokumentSprzedazy).Dane.Platnik = Platnik.Historia.FirstOrDefault();
                        (dokument as IDokumentSprzedazy).Dane.DataWydaniaWystawienia = eDocument.CreationDateField;
                        (dokument as IDokumentSprzedazy).Dane.DataWprowadzenia = eDocument.CreationDateField;
                        (dokument as IDokumentSprzedazy).Dane.DataSprzedazy = eDocument.CreationDateField;
                    }
                    else
                    {
                        dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DS_PARO) as IDokumentSprzedazy;
                        (dokument as IDokumentSprzedazy).Dane.DataWydaniaWystawienia = eDocument.CreationDateField;
                        (dokument as IDokumentSprzedazy).Dane.DataWprowadzenia = eDocument.CreationDateField;
                        (dokument as IDokumentSprzedazy).Dane.DataSprzedazy = eDocument.CreationDateField;
                    }
                    if (eDocument.DeliveryDateField != null)
                    {
                        (dokument as IDokumentSprzedazy).Dane.DataSprzedazy = eDocument.DeliveryDateField.Value;
                        (dokument as IDokumentSprzedazy).Dane.DataMagazynowa = eDocument.DeliveryDateField.Value;
                    }
                    // Quote statuses reuse the sales setting and the same mapping as the invoice
                    // case.
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_WydanoWykonano;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_RezerwowaneDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_OdlozoneWykonanie;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        (dokument as IDokumentSprzedazy).Dane.StatusDokumentu = statusyDD.Sprzedaz_BezWydania;
                    }
                    break;
                // CustomerOrder: unlike SalesOrder, the delivery date goes to TerminRealizacji,
                // and the issue date keeps the creation date.
                case EDocumentType.CustomerOrder:
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DS_ZK_Termin) as IZamowienieOdKlienta;
                    (dokument as IZamowienieOdKlienta).Dane.PodmiotNabywca(Kontrahent);
                    if (Platnik != null)
                        (dokument as IZamowienieOdKlienta).Dane.Platnik = Platnik.Historia.FirstOrDefault();
                    (dokument as IZamowienieOdKlienta).Dane.DataWydaniaWystawienia = eDocument.CreationDateField;
                    (dokument as IZamowienieOdKlienta).Dane.DataWprowadzenia = eDocument.CreationDateField;
                    (dokument as IZamowienieOdKlienta).Dane.DataSprzedazy = eDocument.CreationDateField;
                    if (eDocument.DeliveryDateField != null)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.TerminRealizacji = eDocument.DeliveryDateField.Value;
                    }
                    (dokument as IZamowienieOdKlienta).Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                    if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.B_BezRezerwacji)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_BezRezerwacji;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.R_PelnaRezerwacjaDostaw)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_RezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.C_CzesciowaRezerwacjaDostaw)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.S_RezerwacjaStanu)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_RezerwacjaStanu;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.Z_Zrealizowane)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_Zamkniete;
                    }
                    else if (Ustawienia.StatusDokumentuZk == EStatusDokumentuZk.A_Anulowane)
                    {
                        (dokument as IZamowienieOdKlienta).Dane.StatusDokumentu = statusyDD.ZamowienieOdKlienta_Anulowane;
                    }
                    break;
                // Release: the delivery date replaces the issue date. Statuses come from the sales
                // setting, and B maps to Rozchod_Uniewazniony.
                case EDocumentType.Release:
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DW_WZ) as IWydanieZewnetrzne;
                    (dokument as IWydanieZewnetrzne).Dane.PodmiotNabywca(Kontrahent);
                    if (Platnik != null)
                        (dokument as IWydanieZewnetrzne).Dane.Platnik = Platnik.Historia.FirstOrDefault();
                    (dokument as IWydanieZewnetrzne).Dane.DataWydaniaWystawienia = eDocument.CreationDateField;
                    (dokument as IWydanieZewnetrzne).Dane.DataWprowadzenia = eDocument.CreationDateField;
                    if (eDocument.DeliveryDateField != null)
                    {
                        (dokument as IWydanieZewnetrzne).Dane.DataWydaniaWystawienia = eDocument.DeliveryDateField.Value;
                    }
                    (dokument as IWydanieZewnetrzne).Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        (dokument as IWydanieZewnetrzne).Dane.StatusDokumentu = statusyDD.Rozchod_WydanyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        (dokument as IWydanieZewnetrzne).Dane.StatusDokumentu = statusyDD.Rozchod_RezerwowaneDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        (dokument as IWydanieZewnetrzne).Dane.StatusDokumentu = statusyDD.Rozchod_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        (dokument as IWydanieZewnetrzne).Dane.StatusDokumentu = statusyDD.Rozchod_Odlozony;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        (dokument as IWydanieZewnetrzne).Dane.StatusDokumentu = statusyDD.Rozchod_Uniewazniony;
                    }
                    break;
                // PosReceipt: only the subject, the entry date and the external number are set,
                // and the delivery date is not used. W, R and C all give Przychod_PrzyjetyTowar,
                // while O and B both give Przychod_Odlozony.
                case EDocumentType.PosReceipt:
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DW_PW) as IPrzychodWewnetrzny;
                    (dokument as IPrzychodWewnetrzny).Dane.Podmiot = Kontrahent;
                    (dokument as IPrzychodWewnetrzny).Dane.DataWprowadzenia = eDocument.CreationDateField;
                    (dokument as IPrzychodWewnetrzny).Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        (dokument as IPrzychodWewnetrzny).Dane.StatusDokumentu = statusyDD.Przychod_PrzyjetyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        (dokument as IPrzychodWewnetrzny).Dane.StatusDokumentu = statusyDD.Przychod_PrzyjetyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        (dokument as IPrzychodWewnetrzny).Dane.StatusDokumentu = statusyDD.Przychod_PrzyjetyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        (dokument as IPrzychodWewnetrzny).Dane.StatusDokumentu = statusyDD.Przychod_Odlozony;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        (dokument as IPrzychodWewnetrzny).Dane.StatusDokumentu = statusyDD.Przychod_Odlozony;
                    }
                    break;
                // PosRelease: W, R and C map as for Release, but B maps to Rozchod_Odlozony, the
                // same as O.
                case EDocumentType.PosRelease:
                    dokument = UtworzDokument(ETypDokumentu_HandloMag.erpLinker_DW_RW) as IRozchodWewnetrzny;
                    (dokument as IRozchodWewnetrzny).Dane.Podmiot = Kontrahent;
                    (dokument as IRozchodWewnetrzny).Dane.DataWprowadzenia = eDocument.CreationDateField;
                    (dokument as IRozchodWewnetrzny).Dane.NumerZewnetrzny = PodajNumerEDocument(eDocument);
                    if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.W_Wydany)
                    {
                        (dokument as IRozchodWewnetrzny).Dane.StatusDokumentu = statusyDD.Rozchod_WydanyTowar;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.R_PelnaRezerwacjaDostaw)
                    {
                        (dokument as IRozchodWewnetrzny).Dane.StatusDokumentu = statusyDD.Rozchod_RezerwowaneDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.C_CzesciowaRezerwacjaDostaw)
                    {
                        (dokument as IRozchodWewnetrzny).Dane.StatusDokumentu = statusyDD.Rozchod_CzesciowaRezerwacjaDostawy;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.O_Odlozony)
                    {
                        (dokument as IRozchodWewnetrzny).Dane.StatusDokumentu = statusyDD.Rozchod_Odlozony;
                    }
                    else if (Ustawienia.StatusDokumentuSp == EStatusDokumentuSp.B_Blokada)
                    {
                        (dokument as IRozchodWewnetrzny).Dane.StatusDokumentu = statusyDD.Rozchod_Odlozony;
                    }
                    break;
                // An unknown type fails here, after the loop above may already have created
                // product records.
                default:
                    throw new Exception("Nieobsługiwany typ dokumentu");
            }
            // The recalculation mode is set by GUID through the dynamic object: one fixed
            // identifier when DokumentLiczonyOdNetto is true, the other otherwise. Any error,
            // including a runtime binding error on a document type without this property, is
            // ignored, and the document keeps its default mode.
            try
            {
                if (Ustawienia.DokumentLiczonyOdNetto)
                {
                    try
                    {
                        dokument.Dane.OperacjePrzeliczaniaPozycji = new Guid("1A2B199C-38D5-4E2D-94AC-9D9F63D2CD12");
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    try
                    {
                        dokument.Dane.OperacjePrzeliczaniaPozycji = new Guid("7995085B-2B24-4020-8607-6085D018B509");
                    }
                    catch (Exception)
                    {
                    }

                }
            }
            catch (Exception)
            {
            }

            // Lines, warehouse and unit are filled only after the header and recalculation mode
            // are set, so the lines are priced under that mode.
            // This is the last cancellation point. Past it, the document is saved; before it, a
            // stop or a failure releases the document.
            try
            {
                // KontrahentData is passed on as it stands. When a fixed subject symbol is in use,
                // it is still the file's own counterparty data and may be null.
                PrzygotujDokument(demo, dokument, eDocument, Magazynek, OJ, KontrahentData);
                if (Worker?.CancellationPending == true) throw new Exception($"Zatrzymano przez użytkownika");
            }
            catch
            {
                (dokument as IDisposable).Dispose();
                // throw; rethrows the original exception with its stack trace, after the document
                // has been disposed.
                throw;
            }

            // Zapisz returning false signals failure. WypiszBledy is called on the document before
            // it is disposed, and Rozszerzenia.getBledy supplies the text for the exception,
            // together with the file's document number.
            if (dokument.Zapisz() == false)
            {
                Rozszerzenia.WypiszBledy(dokument as IObiektBiznesowy);
                (dokument as IDisposable).Dispose();
                throw new Exception($"Błąd zapisu dokumentu {PodajNumerEDocument(eDocument)}: {Rozszerzenia.getBledy()}");
            }

            // The full signature of the saved document's internal number is read before Dispose
            // and becomes the method's result.
            string Numerek = dokument.Dane.NumerWewnetrzny.PelnaSygnatura;
            (dokument as IDisposable).Dispose();

            return Numerek;
        }
    }
}
