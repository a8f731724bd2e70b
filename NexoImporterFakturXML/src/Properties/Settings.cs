/*
 * Gives the program one shared, lock-wrapped instance of typed user settings that
 * ApplicationSettingsBase loads lazily from the per-user config file and writes back to it. Each
 * property reads and writes the base indexer under a string key that matches its own name, and
 * casts the stored object to the property's type. When the user has no stored value yet, the
 * DefaultSettingValue text is converted to that type instead. Changes stay in memory until Save is
 * called on Default.
 */
using System.Configuration;

namespace NexoImporterFakturXML.Properties
{
    /// <summary>
    /// MainWindow's control settings, kept per Windows user between runs (user.config).
    /// Defaults follow NexoHelper.Ustawienia: contractor by NIP, purchase invoice, counted from net.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that reads and writes from several threads are
        /// serialized. Callers should go through Default: a second Settings object would load and
        /// hold its own separate copy of the values.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>True until the settings of a previous version have been carried over (Upgrade).</summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool wymagaUpgrade { get { return (bool)this["wymagaUpgrade"]; } set { this["wymagaUpgrade"] = value; } }

        /// <summary>
        /// Each indexer key must stay spelled exactly like its property. Renaming only one of them
        /// makes the lookup fail at run time. Renaming both starts every user over from the
        /// default, because the old stored key is no longer read.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int wybranyIndexRozpTw { get { return (int)this["wybranyIndexRozpTw"]; } set { this["wybranyIndexRozpTw"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2")]
        public int wybranyIndexRozpKh { get { return (int)this["wybranyIndexRozpKh"]; } set { this["wybranyIndexRozpKh"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int wybranyIndexTypDok { get { return (int)this["wybranyIndexTypDok"]; } set { this["wybranyIndexTypDok"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int wybranyIndexSkutekMag { get { return (int)this["wybranyIndexSkutekMag"]; } set { this["wybranyIndexSkutekMag"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int wybranyIndexRodzajAsor { get { return (int)this["wybranyIndexRodzajAsor"]; } set { this["wybranyIndexRodzajAsor"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UI_DokWymusTyp { get { return (bool)this["UI_DokWymusTyp"]; } set { this["UI_DokWymusTyp"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UI_KhAktualizuj { get { return (bool)this["UI_KhAktualizuj"]; } set { this["UI_KhAktualizuj"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UI_KhUstaw { get { return (bool)this["UI_KhUstaw"]; } set { this["UI_KhUstaw"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UI_KhSymbol { get { return (string)this["UI_KhSymbol"]; } set { this["UI_KhSymbol"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool liczOdNetto { get { return (bool)this["liczOdNetto"]; } set { this["liczOdNetto"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string wybranyOddzial { get { return (string)this["wybranyOddzial"]; } set { this["wybranyOddzial"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string wybranyMag { get { return (string)this["wybranyMag"]; } set { this["wybranyMag"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UI_MagWymus { get { return (bool)this["UI_MagWymus"]; } set { this["UI_MagWymus"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ignorujJm { get { return (bool)this["ignorujJm"]; } set { this["ignorujJm"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UI_DokIgnorujFormePlatnosci { get { return (bool)this["UI_DokIgnorujFormePlatnosci"]; } set { this["UI_DokIgnorujFormePlatnosci"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UI_AutoOperFolder { get { return (string)this["UI_AutoOperFolder"]; } set { this["UI_AutoOperFolder"] = value; } }

        /// <summary>
        /// Kept as a plain int with no range check here, so zero or negative values are stored and
        /// returned as given.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("60")]
        public int UI_AutoOperInterwal { get { return (int)this["UI_AutoOperInterwal"]; } set { this["UI_AutoOperInterwal"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UI_AutoOperUsuwajPliki { get { return (bool)this["UI_AutoOperUsuwajPliki"]; } set { this["UI_AutoOperUsuwajPliki"] = value; } }

        /// <summary>
        /// The three status settings share one default text and are stored and returned verbatim;
        /// nothing here limits them to a fixed set of values.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Automatyczny")]
        public string UI_StatusSp { get { return (string)this["UI_StatusSp"]; } set { this["UI_StatusSp"] = value; } }

        [UserScopedSetting, DefaultSettingValue("Automatyczny")]
        public string UI_StatusZak { get { return (string)this["UI_StatusZak"]; } set { this["UI_StatusZak"] = value; } }

        [UserScopedSetting, DefaultSettingValue("Automatyczny")]
        public string UI_StatusZk { get { return (string)this["UI_StatusZk"]; } set { this["UI_StatusZk"] = value; } }
    }
}
