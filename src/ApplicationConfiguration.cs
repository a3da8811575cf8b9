namespace TalbeVo
{
    /// <summary>Generated on .NET; written by hand for net48. DPI awareness comes from app.manifest.</summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
