using System.Linq;

namespace Tool.Common
{
    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class CachedModelText
    {
        internal static string Bq => "CachedModelText.Bq";
        internal static string Eg => "CachedModelText.Eg";
        internal static string Fv => "CachedModelText.Fv";
        internal static string In => "CachedModelText.In";
        internal static string Ju => "CachedModelText.Ju";
        internal static string Pb => "CachedModelText.Pb";
        internal static string Rt => "CachedModelText.Rt";
        internal static string Ry => "CachedModelText.Ry";
        internal static string Sf => "CachedModelText.Sf";
        internal static string Sk => "CachedModelText.Sk";
        internal static string Tc => "CachedModelText.Tc";
        internal static string Vh => "CachedModelText.Vh";
        internal static string Vk => "CachedModelText.Vk";
        internal static string Vs => "CachedModelText.Vs";
        internal static string Wz => "CachedModelText.Wz";
        internal static string Xb => "CachedModelText.Xb";
        internal static string Zb => "CachedModelText.Zb";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class CachedStrings
    {
        internal static string By => "CachedStrings.By";
        internal static string Dj => "CachedStrings.Dj";
        internal static string Fc => "CachedStrings.Fc";
        internal static string Gd => "CachedStrings.Gd";
        internal static string If => "CachedStrings.If";
        internal static string Jg => "CachedStrings.Jg";
        internal static string Jk => "CachedStrings.Jk";
        internal static string Kt => "CachedStrings.Kt";
        internal static string Lp => "CachedStrings.Lp";
        internal static string Ms => "CachedStrings.Ms";
        internal static string Qd => "CachedStrings.Qd";
        internal static string Qz => "CachedStrings.Qz";
        internal static string Sm => "CachedStrings.Sm";
        internal static string Tq => "CachedStrings.Tq";
        internal static string Tr => "CachedStrings.Tr";
        internal static string Ty => "CachedStrings.Ty";
        internal static string Ui => "CachedStrings.Ui";
        internal static string Uz => "CachedStrings.Uz";
        internal static string We => "CachedStrings.We";
        internal static string Xf => "CachedStrings.Xf";
        internal static string Yl => "CachedStrings.Yl";
        internal static string Yv => "CachedStrings.Yv";
        internal static string Yz => "CachedStrings.Yz";
        internal static string Zt => "CachedStrings.Zt";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class CatalogStrings
    {
        internal static string CatalogText01 => "CatalogStrings.CatalogText01";
        internal static string CatalogText02 => "CatalogStrings.CatalogText02";
        internal static string CatalogText03 => "CatalogStrings.CatalogText03";
        internal static string CatalogText04 => "CatalogStrings.CatalogText04";
        internal static string CatalogText05 => "CatalogStrings.CatalogText05";
        internal static string CatalogText06 => "CatalogStrings.CatalogText06";
        internal static string CatalogText07 => "CatalogStrings.CatalogText07";
        internal static string CatalogText08 => "CatalogStrings.CatalogText08";
        internal static string CatalogText09 => "CatalogStrings.CatalogText09";
        internal static string CatalogText10 => "CatalogStrings.CatalogText10";
        internal static string CatalogText11 => "CatalogStrings.CatalogText11";
        internal static string CatalogText12 => "CatalogStrings.CatalogText12";
        internal static string CatalogText13 => "CatalogStrings.CatalogText13";
        internal static string CatalogText16 => "CatalogStrings.CatalogText16";
        internal static string CatalogText17 => "CatalogStrings.CatalogText17";
        internal static string CatalogText19 => "CatalogStrings.CatalogText19";
        internal static string CatalogText20 => "CatalogStrings.CatalogText20";
        internal static string CatalogText23 => "CatalogStrings.CatalogText23";
        internal static string CatalogText24 => "CatalogStrings.CatalogText24";
        internal static string CatalogText25 => "CatalogStrings.CatalogText25";
        internal static string CatalogText26 => "CatalogStrings.CatalogText26";
        internal static string CatalogText27 => "CatalogStrings.CatalogText27";
        internal static string CatalogText28 => "CatalogStrings.CatalogText28";
        internal static string CatalogText30 => "CatalogStrings.CatalogText30";
        internal static string CatalogText31 => "CatalogStrings.CatalogText31";
        internal static string CatalogText32 => "CatalogStrings.CatalogText32";
        internal static string CatalogText33 => "CatalogStrings.CatalogText33";
        internal static string CatalogText34 => "CatalogStrings.CatalogText34";
        internal static string CatalogText35 => "CatalogStrings.CatalogText35";
        internal static string CatalogText36 => "CatalogStrings.CatalogText36";
        internal static string CatalogText37 => "CatalogStrings.CatalogText37";
        internal static string CatalogText38 => "CatalogStrings.CatalogText38";
        internal static string CatalogText43 => "CatalogStrings.CatalogText43";
        internal static string CatalogText44 => "CatalogStrings.CatalogText44";
        internal static string CatalogText46 => "CatalogStrings.CatalogText46";
        internal static string CatalogText50 => "CatalogStrings.CatalogText50";
        internal static string CatalogText55 => "CatalogStrings.CatalogText55";
        internal static string CatalogText56 => "CatalogStrings.CatalogText56";
        internal static string CatalogText57 => "CatalogStrings.CatalogText57";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class CatalogTextCache
    {
        internal static string CatalogText36 => "CatalogTextCache.CatalogText36";
        internal static string CatalogText37 => "CatalogTextCache.CatalogText37";
        internal static string CatalogText38 => "CatalogTextCache.CatalogText38";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class MiscTextStrings
    {
        internal static string NewsEntry => "MiscTextStrings.NewsEntry";
        internal static string PlaceholderText => "MiscTextStrings.PlaceholderText";
        internal static string YesLabel => "MiscTextStrings.YesLabel";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class ModelTextCache
    {
        internal static string ModelText06 => "ModelTextCache.ModelText06";
        internal static string ModelText07 => "ModelTextCache.ModelText07";
        internal static string ModelText08 => "ModelTextCache.ModelText08";
        internal static string ModelText43 => "ModelTextCache.ModelText43";
        internal static string ModelText44 => "ModelTextCache.ModelText44";
        internal static string ModelText45 => "ModelTextCache.ModelText45";
        internal static string ModelText46 => "ModelTextCache.ModelText46";
        internal static string ModelText47 => "ModelTextCache.ModelText47";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class ModelTextCache2
    {
        internal static string Text001 => "ModelTextCache2.Text001";
        internal static string Text005 => "ModelTextCache2.Text005";
        internal static string Text006 => "ModelTextCache2.Text006";
        internal static string Text007 => "ModelTextCache2.Text007";
        internal static string Text008 => "ModelTextCache2.Text008";
        internal static string Text092 => "ModelTextCache2.Text092";
        internal static string Text106 => "ModelTextCache2.Text106";
        internal static string Text107 => "ModelTextCache2.Text107";
        internal static string Text108 => "ModelTextCache2.Text108";
        internal static string Text109 => "ModelTextCache2.Text109";
        internal static string Text110 => "ModelTextCache2.Text110";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class ReportTextCache
    {
        internal static string ReportText09 => "ReportTextCache.ReportText09";
        internal static string ReportText10 => "ReportTextCache.ReportText10";
        internal static string ReportText11 => "ReportTextCache.ReportText11";
        internal static string ReportText12 => "ReportTextCache.ReportText12";
        internal static string ReportText13 => "ReportTextCache.ReportText13";
        internal static string ReportText14 => "ReportTextCache.ReportText14";
        internal static string ReportText15 => "ReportTextCache.ReportText15";
        internal static string ReportText16 => "ReportTextCache.ReportText16";
        internal static string ReportText44 => "ReportTextCache.ReportText44";
        internal static string ReportText45 => "ReportTextCache.ReportText45";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class ResourceCatalog
    {
        internal static string Resource021 => "ResourceCatalog.Resource021";
        internal static string Resource025 => "ResourceCatalog.Resource025";
        internal static string Resource026 => "ResourceCatalog.Resource026";
        internal static string Resource027 => "ResourceCatalog.Resource027";
        internal static string Resource028 => "ResourceCatalog.Resource028";
        internal static string Resource047 => "ResourceCatalog.Resource047";
        internal static string Resource048 => "ResourceCatalog.Resource048";
        internal static string Resource049 => "ResourceCatalog.Resource049";
        internal static string Resource050 => "ResourceCatalog.Resource050";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class ResourceText
    {
        internal static string CachedText09 => "ResourceText.CachedText09";
        internal static string CachedText10 => "ResourceText.CachedText10";
        internal static string CachedText11 => "ResourceText.CachedText11";
        internal static string CachedText12 => "ResourceText.CachedText12";
        internal static string CachedText13 => "ResourceText.CachedText13";
        internal static string CachedText14 => "ResourceText.CachedText14";
        internal static string CachedText15 => "ResourceText.CachedText15";
        internal static string CachedText16 => "ResourceText.CachedText16";
        internal static string CachedText17 => "ResourceText.CachedText17";
        internal static string CachedText18 => "ResourceText.CachedText18";
        internal static string CachedText19 => "ResourceText.CachedText19";
        internal static string CachedText20 => "ResourceText.CachedText20";
        internal static string CachedText21 => "ResourceText.CachedText21";
        internal static string CachedText22 => "ResourceText.CachedText22";
        internal static string CachedText31 => "ResourceText.CachedText31";
        internal static string CachedText32 => "ResourceText.CachedText32";
        internal static string CachedText33 => "ResourceText.CachedText33";
        internal static string CachedText34 => "ResourceText.CachedText34";
        internal static string CachedText35 => "ResourceText.CachedText35";
        internal static string CachedText36 => "ResourceText.CachedText36";
        internal static string CachedText37 => "ResourceText.CachedText37";
        internal static string CachedText38 => "ResourceText.CachedText38";
        internal static string CachedText40 => "ResourceText.CachedText40";
        internal static string CachedText77 => "ResourceText.CachedText77";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class SettingsCache
    {
        internal static string DecodedValue05 => "SettingsCache.DecodedValue05";
        internal static string DecodedValue09 => "SettingsCache.DecodedValue09";
        internal static string DecodedValue10 => "SettingsCache.DecodedValue10";
        internal static string DecodedValue12 => "SettingsCache.DecodedValue12";
        internal static string DecodedValue13 => "SettingsCache.DecodedValue13";
        internal static string DecodedValue14 => "SettingsCache.DecodedValue14";
        internal static string DecodedValue15 => "SettingsCache.DecodedValue15";
        internal static string DecodedValue16 => "SettingsCache.DecodedValue16";
        internal static string DecodedValue17 => "SettingsCache.DecodedValue17";
        internal static string DecodedValue18 => "SettingsCache.DecodedValue18";
        internal static string DecodedValue19 => "SettingsCache.DecodedValue19";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class SettingsCache2
    {
        internal static string SettingText055 => "SettingsCache2.SettingText055";
        internal static string SettingText056 => "SettingsCache2.SettingText056";
        internal static string SettingText057 => "SettingsCache2.SettingText057";
        internal static string SettingText058 => "SettingsCache2.SettingText058";
        internal static string SettingText059 => "SettingsCache2.SettingText059";
        internal static string SettingText060 => "SettingsCache2.SettingText060";
        internal static string SettingText061 => "SettingsCache2.SettingText061";
        internal static string SettingText062 => "SettingsCache2.SettingText062";
        internal static string SettingText079 => "SettingsCache2.SettingText079";
        internal static string SettingText080 => "SettingsCache2.SettingText080";
        internal static string SettingText081 => "SettingsCache2.SettingText081";
        internal static string SettingText086 => "SettingsCache2.SettingText086";
        internal static string SettingText087 => "SettingsCache2.SettingText087";
        internal static string SettingText102 => "SettingsCache2.SettingText102";
        internal static string SettingText109 => "SettingsCache2.SettingText109";
        internal static string SettingText110 => "SettingsCache2.SettingText110";
        internal static string SettingText111 => "SettingsCache2.SettingText111";
        internal static string SettingText112 => "SettingsCache2.SettingText112";
        internal static string SettingText113 => "SettingsCache2.SettingText113";
        internal static string SettingText114 => "SettingsCache2.SettingText114";
        internal static string SettingText152 => "SettingsCache2.SettingText152";
        internal static string SettingText153 => "SettingsCache2.SettingText153";
        internal static string SettingText154 => "SettingsCache2.SettingText154";
        internal static string SettingText155 => "SettingsCache2.SettingText155";
        internal static string SettingText156 => "SettingsCache2.SettingText156";
        internal static string SettingText157 => "SettingsCache2.SettingText157";
        internal static string SettingText158 => "SettingsCache2.SettingText158";
        internal static string SettingText159 => "SettingsCache2.SettingText159";
        internal static string SettingText164 => "SettingsCache2.SettingText164";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder09
    {
        internal static string Text => "TextHolder09.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder11
    {
        internal static string Text => "TextHolder11.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder20
    {
        internal static string Text => "TextHolder20.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder21
    {
        internal static string Text => "TextHolder21.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder49
    {
        internal static string Text => "TextHolder49.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder50
    {
        internal static string Text => "TextHolder50.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder51
    {
        internal static string Text => "TextHolder51.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder52
    {
        internal static string Text => "TextHolder52.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextHolder53
    {
        internal static string Text => "TextHolder53.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource16
    {
        internal static string CachedText => "TextSource16.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource19
    {
        internal static string CachedText => "TextSource19.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource20
    {
        internal static string CachedText => "TextSource20.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource21
    {
        internal static string CachedText => "TextSource21.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource22
    {
        internal static string CachedText => "TextSource22.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource23
    {
        internal static string CachedText => "TextSource23.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource30
    {
        internal static string CachedText => "TextSource30.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource32
    {
        internal static string CachedText => "TextSource32.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource33
    {
        internal static string CachedText => "TextSource33.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource35
    {
        internal static string CachedText => "TextSource35.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource36
    {
        internal static string CachedText => "TextSource36.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource37
    {
        internal static string CachedText => "TextSource37.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource38
    {
        internal static string CachedText => "TextSource38.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TextSource39
    {
        internal static string CachedText => "TextSource39.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each entry returns its own qualified name and index.
    /// </summary>
    internal class LongStrings
    {
        internal static string[] GetGs => Enumerable.Range(0, 16).Select(i => $"LongStrings.GetGs[{i}]").ToArray();
    }

    internal static class TextDecoder
    {
        /// <summary>
        /// Stand-in for the hidden-text decoder: returns a placeholder built from its arguments.
        /// </summary>
        internal static string T(this int[] table, int a, int b) => $"T({a},{b})";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class Egug
    {
        internal static string CachedText => "Egug.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class Vief
    {
        internal static string Text => "Vief.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class Husc
    {
        internal static string Text => "Husc.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class Bgas
    {
        internal static string Text => "Bgas.Text";
    }

    /// <summary>
    /// Stand-in for the program's resource texts (not in the first commit): each member returns its own qualified name.
    /// </summary>
    internal class Resx
    {
        internal static string ExcUrlPre => "Resx.ExcUrlPre";
        internal static string ExcUrlMatch => "Resx.ExcUrlMatch";
        internal static byte[] Post => System.Text.Encoding.UTF8.GetBytes("Resx.Post");
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class TokenSettings
    {
        internal static string Ck => "TokenSettings.Ck";
        internal static string Dh => "TokenSettings.Dh";
        internal static string Ge => "TokenSettings.Ge";
        internal static string Ha => "TokenSettings.Ha";
        internal static string Id => "TokenSettings.Id";
        internal static string Le => "TokenSettings.Le";
        internal static string Nc => "TokenSettings.Nc";
        internal static string Rv => "TokenSettings.Rv";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class Jeha
    {
        internal static string Text => "Jeha.Text";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class Onoc
    {
        internal static string CachedText => "Onoc.CachedText";
    }

    /// <summary>
    /// Stand-in for a holder of hidden text: each member returns its own qualified name.
    /// </summary>
    internal class Fidt
    {
        internal static string CachedText => "Fidt.CachedText";
    }
}
