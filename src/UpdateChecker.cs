/*
 * Fetches a plain-text update file over HTTP and reads its VERSION= and URL= lines. A message box
 * then tells the user whether a newer version than the built-in one exists, offering to open the
 * URL with the shell. An environment variable can replace the source address. Any network failure
 * ends in a warning box.
 */
using System.Diagnostics;

namespace TalbeVo
{
    /// <summary>
    /// Uygulamanın güncelleme denetimi.
    /// Güncelleme dosyası düz metindir:
    ///     VERSION=1.1.0
    ///     URL=https://downloads.example/indir
    /// </summary>
    public class UpdateChecker
    {
        private static readonly string UpdateUrl =
            Environment.GetEnvironmentVariable("TALBEVO_UPDATE_URL") ?? "https://updates.example/updates/garveRa.txt";
        private const string CurrentVersion = "1.0.0";

        /// <summary>
        /// Being async void, callers cannot await it. Every exception is therefore handled inside
        /// and shown to the owner window.
        /// </summary>
        public async void CheckAsync(IWin32Window owner)
        {
            try
            {
                using var http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(8) };
                http.DefaultRequestHeaders.UserAgent.ParseAdd("garveRa/1.0");
                var content = await http.GetStringAsync(UpdateUrl);

                string latest = CurrentVersion, url = "";
                // A later matching line overrides an earlier one. Without a VERSION line, latest
                // stays equal to the current version, so no update is reported.
                foreach (var line in content.Split('\n'))
                {
                    var t = line.Trim();
                    // The slice skips the eight characters of "VERSION="; the URL slice below
                    // skips the four of "URL=".
                    if (t.StartsWith("VERSION=")) latest = t[8..].Trim();
                    if (t.StartsWith("URL=")) url = t[4..].Trim();
                }

                if (IsNewer(latest, CurrentVersion))
                {
                    var r = MessageBox.Show(owner,
                        $"Yeni sürüm mevcut: {latest}\nMevcut sürüm: {CurrentVersion}\n\nİndirme sayfasına gitmek ister misiniz?",
                        "Güncelleme Mevcut",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (r == DialogResult.Yes && !string.IsNullOrEmpty(url))
                        Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
                }
                else
                {
                    MessageBox.Show(owner, $"En güncel sürümü kullanıyorsunuz. ({CurrentVersion})",
                        "Güncelleme", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, "Güncelleme sunucusuna ulaşılamadı.\n\n" + ex.Message,
                    "Güncelleme", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private static bool IsNewer(string a, string b)
        {
            // "1.1.0" against "1.0.0" compares as newer. A string that Version cannot parse
            // throws, is caught, and counts as not newer.
            try { return new Version(a) > new Version(b); }
            catch { return false; }
        }
    }
}
