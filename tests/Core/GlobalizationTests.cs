/*
 * Checks that Languages.Ref resolves one language from several kinds of key: three-letter codes in
 * any case, culture names, English and native display names, and aliases. It also checks that
 * TransliterationMap turns look-alike characters into their plain ASCII replacements. Each
 * assertion is an independent lookup with no shared state.
 */
using Dorvevex.Globalization;
using Xunit;

namespace Dorvevex.Tests.Core
{
    public class GlobalizationTests
    {
        [Fact]
        public void LanguagesResolveCodesCulturesNamesAndAliases()
        {
            Assert.Equal("FRA", Languages.Ref["fra"].TxName);
            var canadian = Languages.Ref["fr-CA"];
            Assert.False(canadian.IsGeneric);
            // A regional culture is not generic, and its Generic property must be the same
            // instance as the one the bare code returns, so the check uses Assert.Same and not
            // Equal.
            Assert.Same(Languages.Ref["FRA"], canadian.Generic);
            Assert.Equal("zh-Hant", Languages.Ref["CHT"].CultureName);
            // Two different keys that name one language must give a single shared instance.
            Assert.Same(Languages.Ref["sr"], Languages.Ref["SRM"]);
            Assert.True(Languages.Ref["ARA"].IsRightToLeft);
            Assert.True(Languages.Ref["JPN"].IsPictographicScript);
            // An unknown key throws this specific exception and does not return null.
            Assert.Throws<LanguageKeyNotFoundException>(() => Languages.Ref["XYZ"]);

            Assert.Equal("DEU", Languages.Ref["German"].TxName);
            Assert.Same(Languages.Ref["ru"], Languages.Ref["Русский"]);
            Assert.Equal("fr-CA", Languages.Ref["French (Canada)"].CultureName);
            Assert.Equal("Chinese (Simplified)", Languages.Ref["zh-Hans"].DisplayName);
            // All seven codes resolve, so the result length equals the input count.
            Assert.Equal(7, Languages.FromLangCodes(new[] { "ENG", "FRA", "ESP", "POR", "DEU", "RUS", "CHI" }).Length);
        }

        [Fact]
        public void TransliterationMapTellsLookAlikeKeysApart()
        {
            // Each input resembles an ASCII character but has a different code point, for example
            // the Kelvin sign or the Greek question mark; the map must give the ASCII form.
            Assert.Equal("K", new string(TransliterationMap.GetReplacements('\u212A')));
            Assert.Equal("i", new string(TransliterationMap.GetReplacements('\u1F77')));
            Assert.Equal("i", new string(TransliterationMap.GetReplacements('\u03AF')));
            Assert.Equal(";", new string(TransliterationMap.GetReplacements('\u037E')));
            Assert.Equal("ha", new string(TransliterationMap.GetReplacements('\u1200')));
        }
    }
}
