/*
 * Loads the unit conversion dictionary from its shared static holder and shows its entries in a
 * two-column grid. The grid is bound through a BindingList that wraps the list Pozycje returns, so
 * edits change that list directly. Zapisz writes the dictionary and closes the form.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// Edits the unit conversion dictionary (unit in the file, unit in nexo); "Zapisz" writes it
    /// to its file, closing without saving drops the changes.
    /// </summary>
    public class FormKonwersjaJednostek : Form
    {
        public FormKonwersjaJednostek()
        {
            Text = "Zamiana jednostek miar";
            Width = 400;
            Height = 400;
            StartPosition = FormStartPosition.CenterScreen;

            // Loaded before binding, so the grid starts from the saved entries.
            SlownikKonwersjiJednostekMiar.Wczytaj();

            DataGridView siatka = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            siatka.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Jednostka w pliku", DataPropertyName = "JmPlik" });
            siatka.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Jednostka w nexo", DataPropertyName = "JmNexo" });
            siatka.DataSource = new BindingList<PozycjaSlownikaKonwersjiJm>(SlownikKonwersjiJednostekMiar.Pozycje);

            Button zapisz = new Button { Text = "Zapisz", Dock = DockStyle.Bottom };
            zapisz.Click += (s, e) =>
            {
                SlownikKonwersjiJednostekMiar.Zapisz();
                Close();
            };

            // The Fill grid is added before the Bottom button so the button is docked first and
            // the grid takes the space left over.
            Controls.Add(siatka);
            Controls.Add(zapisz);
        }
    }
}
