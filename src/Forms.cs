/*
 * Two fixed-content dialog windows that share one dark color scheme and a flat blue button wired
 * to Close. The about dialog paints a two-part wordmark in a custom-drawn top panel above a docked
 * description label. The license dialog shows read-only text loaded from a file beside the
 * executable, or built-in text if that fails. Each form builds all of its controls in its
 * constructor, so it is complete as soon as it is created.
 */
namespace TalbeVo
{
    /// <summary>Hakkında ekranı</summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Text = "Hakkında — teltaNex";
            Size = new Size(460, 340);
            StartPosition = FormStartPosition.CenterParent;
            // A fixed border with both boxes disabled keeps the dialog at the 460 by 340 size set
            // above.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Color.FromArgb(13, 29, 53);
            ForeColor = Color.FromArgb(229, 231, 235);

            // The wordmark is drawn on every Paint event rather than held in labels, and the
            // panel's client area is refilled before drawing.
            var logo = new Panel { Dock = DockStyle.Top, Height = 90 };
            logo.Paint += (s, e) =>
            {
                var g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                using (var br = new SolidBrush(Color.FromArgb(13, 29, 53)))
                    g.FillRectangle(br, logo.ClientRectangle);
                using (var f1 = new Font("Arial", 18, FontStyle.Regular))
                using (var f2 = new Font("Arial", 18, FontStyle.Bold))
                using (var brw = new SolidBrush(Color.FromArgb(229, 231, 235)))
                {
                    // The regular word is measured so the bold word can start right after it,
                    // pulled back 5 pixels to close the gap between them.
                    var szR = g.MeasureString("oya", f1);
                    g.DrawString("oya", f1, brw, 20, 30);
                    g.DrawString("GARTENIX", f2, brw, 20 + szR.Width - 5, 30);
                }
            };

            var desc = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(24, 10, 24, 10),
                Text = "teltaNex  •  Sürüm 1.0.0\n\n" +
                       "Resimleri Word (.docx), Excel (.xlsx) ve PDF (.pdf)\n" +
                       "formatlarına dönüştüren ücretsiz bir araçtır.\n\n" +
                       "Kapalı kaynak kodlu — ücretsiz dağıtılır.\n" +
                       "© 2026 dorlaRen. Tüm hakları saklıdır.\n" +
                       "galdaria.example",
                TextAlign = ContentAlignment.TopLeft
            };

            var btnClose = new Button { Text = "Kapat", Dock = DockStyle.Bottom, Height = 40,
                FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(56, 132, 255), ForeColor = Color.White,
                Cursor = Cursors.Hand };
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.Click += (s, e) => Close();

            // WinForms docks the last-added control first, so the bottom button and top panel
            // claim their edges and the Fill label added first gets the remaining space.
            Controls.Add(desc);
            Controls.Add(logo);
            Controls.Add(btnClose);
        }
    }

    /// <summary>Lisans Bildirgesi ekranı</summary>
    public class LicenseForm : Form
    {
        public LicenseForm()
        {
            Text = "Lisans Bildirgesi — teltaNex";
            Size = new Size(720, 560);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.FromArgb(13, 29, 53);
            ForeColor = Color.FromArgb(229, 231, 235);
            Font = new Font("Segoe UI", 9.5f);

            var text = new RichTextBox
            {
                Dock = DockStyle.Fill, ReadOnly = true,
                BackColor = Color.FromArgb(20, 40, 70), ForeColor = Color.FromArgb(229, 231, 235),
                BorderStyle = BorderStyle.None, Font = new Font("Consolas", 9.5f),
                WordWrap = true,
                Text = LoadLicenseText()
            };

            var pnlBottom = new Panel { Dock = DockStyle.Bottom, Height = 54, BackColor = Color.FromArgb(13, 29, 53) };
            // Docked right inside the 54-pixel panel, the button is stretched to the panel's
            // height, so its own Height of 34 is not used.
            var btnClose = new Button { Text = "Kapat", Width = 110, Height = 34, Dock = DockStyle.Right,
                FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(56, 132, 255), ForeColor = Color.White,
                Cursor = Cursors.Hand };
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.Click += (s, e) => Close();
            pnlBottom.Controls.Add(btnClose);

            // As in the about dialog, the Fill text box is added first so it takes the space left
            // over by the bottom panel.
            Controls.Add(text);
            Controls.Add(pnlBottom);
        }

        /// <summary>
        /// Reads Texts/LisansBildirgesi.txt under the application base directory. A missing file or
        /// any exception during the read falls through to the fixed message, so the form opens with
        /// text either way.
        /// </summary>
        private static string LoadLicenseText()
        {
            try
            {
                var p = Path.Combine(AppContext.BaseDirectory, "Texts", "LisansBildirgesi.txt");
                if (File.Exists(p)) return File.ReadAllText(p);
            }
            catch { }
            return "Lisans bildirgesi dosyası bulunamadı.\n\n" +
                   "Tüm hakları dorlaRen'a aittir. — galdaria.example";
        }
    }
}
