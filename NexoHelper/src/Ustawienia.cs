/*
 * Holds process-wide settings as public static fields with their starting values, together with
 * the enums those settings take. None of the fields is readonly, so a value assigned anywhere is
 * seen by every later reader. Several enums give one value two names. Enum.Parse accepts either
 * name, while ToString on such a value may return either one.
 */
using zenrilor.PreEncjeERP;
using System;

namespace NexoHelper
{
    public static class Ustawienia
    {
        public static ETypDokumentu_HandloMag DomyslnyTypDokumentu = ETypDokumentu_HandloMag.Faktura_VAT_Zakupu;
        public static Boolean NadpisujTypDokumentu = false;
        public static ERozpoznajTowaryWg RozpoznajTowaryWg = ERozpoznajTowaryWg.Symbol;
        public static ERozpoznajKontrahentaWg RozpoznajKontrahentaWg = ERozpoznajKontrahentaWg.NIP;
        public static String UstawiajPodmiotOSymbolu = null;
        public static Boolean AktualizujKontrahentow = true;
        public static ERodzajAsor RodzajAsor = ERodzajAsor.Towar;
        public static int MagazynId = -1;
        public static int OddzialId = -1;
        public static int KategoriaDokId = -1;
        public static String MagazynSymbol = "MAG";
        public static Boolean MagazynNadpisuj = false;
        public static String OddzialSymbol = "";
        public static Boolean IgnorujJm = false;
        public static Boolean IgnorujFormePlatnosci = false;
        public static Boolean DokumentLiczonyOdNetto = true;
        public static EStatusDokumentu StatusDokumentu = EStatusDokumentu.Wykonany;

        /// <summary>
        /// These three type-specific statuses start as null because they have no initializer,
        /// unlike the non-nullable StatusDokumentu above.
        /// </summary>
        public static EStatusDokumentuSp? StatusDokumentuSp;
        public static EStatusDokumentuZak? StatusDokumentuZak;
        public static EStatusDokumentuZk? StatusDokumentuZk;
    }

    public enum EStatusDokumentu
    {
        Wykonany = 0,
        Odlozony = 1
    }

    public enum EStatusDokumentuSp
    {
        /// <summary>
        /// The numbers differ between the status enums: Odlozony is 1 in EStatusDokumentu and
        /// EStatusDokumentuZak but 3 here. Converting one status enum to another by value therefore
        /// does not keep the same-named status.
        /// </summary>
        W_Wydany = 0,
        R_PelnaRezerwacjaDostaw = 1,
        C_CzesciowaRezerwacjaDostaw = 2,
        O_Odlozony = 3,
        B_Blokada = 4,
        // The same members under the names the program's status list uses.
        Wydany = W_Wydany,
        PelnaRezerwacja = R_PelnaRezerwacjaDostaw,
        CzesciowaRezerwacja = C_CzesciowaRezerwacjaDostaw,
        Odlozone = O_Odlozony,
        Blokada = B_Blokada


    }
    public enum EStatusDokumentuZak
    {
        P_Przyjety = 0,
        O_Odlozony = 1,
        B_Blokada = 2,
        Przyjety = P_Przyjety,
        Odlozony = O_Odlozony,
        Blokada = B_Blokada


    }
    public enum EStatusDokumentuZk
    {
        B_BezRezerwacji = 0,
        R_PelnaRezerwacjaDostaw = 1,
        C_CzesciowaRezerwacjaDostaw = 2,
        S_RezerwacjaStanu = 3,
        Z_Zrealizowane = 4,
        A_Anulowane = 5,
        BezRezerwacji = B_BezRezerwacji,
        PelnaRezerwacja = R_PelnaRezerwacjaDostaw,
        CzesciowaRezerwacja = C_CzesciowaRezerwacjaDostaw,
        RezerwacjaStanu = S_RezerwacjaStanu,
        Zrealizowane = Z_Zrealizowane,
        Anulowane = A_Anulowane


    }
    /// <summary>
    /// Implicit values run from 0, so Email shares 3 with EMail, and Dowolne and Automatycznie
    /// share 4 with Dowolny.
    /// </summary>
    public enum ERozpoznajKontrahentaWg
    {
        Symbol,
        Nazwa,
        NIP,
        EMail,
        Dowolny,
        // Names the program uses for the same members; Automatycznie (symbol or NIP) is the
        // Dowolny search.
        Email = EMail,
        Dowolne = Dowolny,
        Automatycznie = Dowolny,
    }
    /// <summary>
    /// Values run from 0 to 15 in declaration order, so Nazwa equals NazwaTowaru at 1 and
    /// PW_Dowolne equals PW_dowolne at 14. Inserting a member earlier in the list would renumber
    /// every member after it.
    /// </summary>
    public enum ERozpoznajTowaryWg
    {
        Symbol,
        NazwaTowaru,
        KodKreskowy,
        SymbolUDostawcy,
        Opis,
        Uwagi,
        PW1,
        PW2,
        PW3,
        PW4,
        PW5,
        PW6,
        PW7,
        PW8,
        PW_dowolne,
        Dowolne,
        // Names the program uses for the same members.
        Nazwa = NazwaTowaru,
        PW_Dowolne = PW_dowolne

    }

    /// <summary>
    /// Values run from Towar at 0 to Brak at 5.
    /// </summary>
    public enum ERodzajAsor
    {
        Towar,
        Komplet,
        Opakowanie,
        Usluga,
        Oplata,
        Brak
    }
}
