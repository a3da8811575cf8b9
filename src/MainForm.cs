/*
 * Lets the user collect image paths and turn them into a Word, Excel or PDF file. The constructor
 * builds the menu, list, status label and button row. Each conversion button hands a converter to
 * ConvertAsync, which snapshots the list, asks for a save path, runs the converter and reports
 * either success or the exception's message. The buttons are disabled for the run and re-enabled
 * in a finally block, which keeps two conversions from overlapping. The Help menu starts an update
 * check or opens one of two modal dialogs.
 */
using TalbeVo.Converters;

namespace TalbeVo
{
    /// <summary>Ana pencere: resim listesi, dönüştürme düğmeleri ve Yardım menüsü.</summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Holds only file name strings from the open dialog; ConvertAsync relies on this when it
        /// casts the items to string.
        /// </summary>
        private readonly ListBox lstImages;
        private readonly FlowLayoutPanel pnlButtons;
        private readonly Label lblStatus;

        public MainForm()
        {
            Text = "teltaNex";
            Size = new Size(780, 520);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.FromArgb(13, 29, 53);
            ForeColor = Color.FromArgb(229, 231, 235);

            var help = new ToolStripMenuItem("Yardım");
            help.DropDownItems.Add("Güncellemeleri Denetle", null, (s, e) => new UpdateChecker().CheckAsync(this));
            help.DropDownItems.Add("Lisans Bildirgesi", null, (s, e) => { using var f = new LicenseForm(); f.ShowDialog(this); });
            help.DropDownItems.Add("Hakkında", null, (s, e) => { using var f = new AboutForm(); f.ShowDialog(this); });
            var menu = new MenuStrip();
            menu.Items.Add(help);
            MainMenuStrip = menu;

            lstImages = new ListBox
            {
                Dock = DockStyle.Fill, HorizontalScrollbar = true, BorderStyle = BorderStyle.None,
                BackColor = Color.FromArgb(20, 40, 70), ForeColor = Color.FromArgb(229, 231, 235)
            };
            lblStatus = new Label { Dock = DockStyle.Bottom, Height = 30, Padding = new Padding(8, 0, 8, 0),
                TextAlign = ContentAlignment.MiddleLeft, Text = "Resim ekleyin, sonra bir dönüştürme seçin." };

            pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 52, Padding = new Padding(6) };
            AddButton("Resim Ekle", (s, e) => AddImages());
            AddButton("Temizle", (s, e) => lstImages.Items.Clear());
            AddButton("Word'e Dönüştür", async (s, e) =>
                await ConvertAsync("Word belgesi (*.docx)|*.docx", WordConverter.ConvertAsync));
            AddButton("Excel'e Dönüştür", async (s, e) =>
                await ConvertAsync("Excel çalışma kitabı (*.xlsx)|*.xlsx", ExcelConverter.ConvertAsync));
            // The PDF converter is synchronous, so Task.Run wraps it to fit the Task-returning
            // signature and keeps the window responsive while it works.
            AddButton("PDF'e Dönüştür", async (s, e) =>
                await ConvertAsync("PDF dosyası (*.pdf)|*.pdf", (p, o) => Task.Run(() => PdfConverter.Convert(p, o))));

            // Fill first, then the edges; the menu is added last so it sits above the buttons.
            Controls.Add(lstImages);
            Controls.Add(lblStatus);
            Controls.Add(pnlButtons);
            Controls.Add(menu);
        }

        /// <summary>
        /// Buttons appear left to right in the order of these calls, because the flow panel lays
        /// out its controls in insertion order.
        /// </summary>
        private void AddButton(string text, EventHandler onClick)
        {
            var btn = new Button { Text = text, AutoSize = true, Height = 34, Padding = new Padding(8, 0, 8, 0),
                FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(56, 132, 255), ForeColor = Color.White,
                Cursor = Cursors.Hand };
            btn.FlatAppearance.BorderSize = 0;
            btn.Click += onClick;
            pnlButtons.Controls.Add(btn);
        }

        private void AddImages()
        {
            using var dlg = new OpenFileDialog
            {
                Title = "Resim Seç", Multiselect = true,
                Filter = "Resimler (*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff)|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff"
            };
            // Appends rather than replaces, so a file picked twice is listed and converted twice;
            // cancelling the dialog changes nothing.
            if (dlg.ShowDialog(this) == DialogResult.OK) lstImages.Items.AddRange(dlg.FileNames);
        }

        private async Task ConvertAsync(string filter, Func<IReadOnlyList<string>, string, Task> convert)
        {
            // Copies the items into a list so the converter works on a fixed snapshot of the
            // paths.
            var paths = lstImages.Items.Cast<string>().ToList();
            if (paths.Count == 0)
            {
                MessageBox.Show(this, "Önce en az bir resim ekleyin.", "teltaNex",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string output;
            using (var dlg = new SaveFileDialog { Title = "Kaydet", Filter = filter })
            {
                // Cancelling the save dialog returns before the buttons are disabled, so the form
                // is left exactly as it was.
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                output = dlg.FileName;
            }

            // The buttons stay disabled until this conversion ends, so a second one cannot start.
            pnlButtons.Enabled = false;
            lblStatus.Text = "Dönüştürülüyor…";
            try
            {
                // The await resumes on the UI thread, so the label and message box below can be
                // touched directly.
                await convert(paths, output);
                lblStatus.Text = "Kaydedildi: " + output;
                MessageBox.Show(this, "Dosya kaydedildi:\n" + output, "teltaNex",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Any exception from the converter lands here; its message is shown to the user
                // and nothing is rethrown.
                lblStatus.Text = "Dönüştürme başarısız oldu.";
                MessageBox.Show(this, "Dönüştürme başarısız oldu.\n\n" + ex.Message, "teltaNex",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs after success and failure alike, so a failed conversion never leaves the
                // buttons locked.
                pnlButtons.Enabled = true;
            }
        }
    }
}
