using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.Tests
{
    /// <summary>
    /// The program's users run it on Polish Windows and several converters parse numbers and dates
    /// with the current culture, so every test runs under pl-PL.
    /// </summary>
    internal static class KulturaTestow
    {
        [ModuleInitializer]
        internal static void UstawKulture()
        {
            var kultura = CultureInfo.GetCultureInfo("pl-PL");
            CultureInfo.DefaultThreadCurrentCulture = kultura;
            CultureInfo.DefaultThreadCurrentUICulture = kultura;
            CultureInfo.CurrentCulture = kultura;
            CultureInfo.CurrentUICulture = kultura;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>Path of a sample file under Data/.</summary>
        internal static string Plik(string nazwa) => Path.Combine(System.AppContext.BaseDirectory, "Data", nazwa);

        /// <summary>Deserializes a sample file the way MainWindow does: new XmlSerializer(typeof(T)) over a FileStream.</summary>
        internal static T Wczytaj<T>(string nazwa)
        {
            using (FileStream fs = new FileStream(Plik(nazwa), FileMode.Open, FileAccess.Read))
                return (T)new XmlSerializer(typeof(T)).Deserialize(fs);
        }
    }
}
