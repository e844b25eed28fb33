// Stand-in for the I2 Localization plug-in (namespace I2.Loc): the current language and term
// lookups. No term source ships with the game here, so every lookup answers "not found" and the
// callers show the key itself.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        // Terms that have a translation; empty because no language source ships.
        private static readonly Dictionary<string, string> terms = new Dictionary<string, string>();

        // The desktop player's language; the game switches to "Thai" on its first run.
        public static string CurrentLanguage { get; set; } = "English";

        public static bool TryGetTermTranslation(string Term, out string Translation)
        {
            if (Term != null && terms.TryGetValue(Term, out Translation))
                return true;
            Translation = null;
            return false;
        }
    }

    public static class ScriptLocalization
    {
        // The translation of Term, or Term itself when it has none.
        public static string Get(string Term)
        {
            string translation;
            return LocalizationManager.TryGetTermTranslation(Term, out translation) ? translation : Term;
        }
    }
}
