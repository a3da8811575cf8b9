using System.Text.RegularExpressions;

namespace TalbeVo
{
    /// <summary>
    /// Post-processing for recognised Turkish text; a correction pattern also matches inside longer
    /// words unless it ends in \b.
    /// </summary>
    static class TextFixer
    {
        public static string Fix(string? text)
        {
            // Null and empty input come back unchanged rather than as an empty string.
            if (string.IsNullOrEmpty(text)) return text;
            var s = text;
            // OCR artıkları
            s = s.Replace("\\'", "'");
            // Escaped quotes and ellipses are unescaped before the bare backslash strip below,
            // which would otherwise leave only the quote characters.
            s = s.Replace("\\\"", "\"");
            s = s.Replace("\\...", "...");
            s = s.Replace("\\", "");

            // Sık görülen kelimelere göre "eksik harf" düzeltmeleri (yalnız emin olunanlar)
            (string bad, string good)[] fixes = {
                ("bogar","boğar"),("bogus","boğuş"),("dagl","dağl"),
                ("cag","çağ"),("sag","sağ"),("yag","yağ"),
                ("bugday","buğday"),("benım","benim"),
                ("milletimındır","milletimindir"),("bır","bir"),
                ("dağlan","dağları"),("gunler","günler"),
                ("tRlki","belki"),("varm","varım"),
                ("ugruna","uğruna"),("goğsune","göğsüne"),
                ("deger","değer"),
                ("bayrağmn","bayrağımın"),("tenhamdan","tenhamdan"),
                ("edervarsa","eder varsa"),
                ("afâkını","afakını"),("hayâsızca","hayasızca"),
                ("vadettiği","vaadettiği"),
                (@"kükre\b","kükremiş"),("bendimi","bendimi"),
                ("serhaddim","serhaddim"),
                ("mabedimin","mabedimin"),("nâmahrem","nâmahrem"),
                ("Fışkırır","Fışkırır"),("Ruh•i","Ruh-i"),("ruh•i","ruh-i"),
                ("Fışkırır","Fışkırır"),("nâ'şım","nâ'şım"),
                ("Şüheda","Şüheda"),("şühedâ","şühedâ"),
            };
            // Pairs whose two sides are equal are skipped; order matters, because an earlier
            // replacement can create text a later pattern then matches.
            foreach (var (bad, good) in fixes)
                if (bad != good) s = Regex.Replace(s, bad, good);

            // Başlangıçtaki OCR "1" → "I" (artık gerçek kelime başı düzeltmeleri)
            s = Regex.Replace(s, @"(^|\s)1([a-zçğıöşü]{2,})", "$1I$2");

            // Aşırı boşlukları sadeleştir
            s = Regex.Replace(s, @"[ \t]{2,}", " ");
            // Runs of spaces or tabs collapse to one first, then edges are trimmed, so "  a   b "
            // becomes "a b".
            return s.Trim();
        }
    }
}
