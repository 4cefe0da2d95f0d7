namespace Tool.Handler
{
    // Holders of the handler's hidden text: each stand-in returns its own qualified name. The
    // plain constants beside them (types, formats, names the code needs) are ordinary values.
    internal class TaskNames
    {
        internal static string Uu => "TaskNames.Uu";
        internal static string Xu => "TaskNames.Xu";
        internal static string Ys => "TaskNames.Ys";
    }

    internal class LevelNames
    {
        internal static string Gt => "LevelNames.Gt";
        internal static string Hv => "LevelNames.Hv";
    }

    internal class LogMessages
    {
        internal static string Bn => "LogMessages.Bn";
        internal static string Dr => "LogMessages.Dr";
        internal static string Dx => "LogMessages.Dx";
        internal static string Mh => "LogMessages.Mh";
        internal static string Pl => "LogMessages.Pl";
        internal static string Ud => "LogMessages.Ud";
        internal static string Vd => "LogMessages.Vd";
        internal static string Wu => "LogMessages.Wu";
        internal static string Yq => "LogMessages.Yq";
        internal static string Ys => "LogMessages.Ys";
    }

    internal class CountMessages
    {
        internal static string Hw => "CountMessages.Hw";
    }

    internal class ChunkMessages
    {
        internal static string Cu => "ChunkMessages.Cu";
        internal static string Mh => "ChunkMessages.Mh";
        // Save dir + request path.
        internal const string PathFormat = "{0}{1}";
    }

    internal class StatusMessages
    {
        internal static string Ib => "StatusMessages.Ib";
        internal static string Nm => "StatusMessages.Nm";
        internal static string On => "StatusMessages.On";
        internal static string Os => "StatusMessages.Os";
        internal static string Pk => "StatusMessages.Pk";
        internal static string Tm => "StatusMessages.Tm";
        internal static string Xf => "StatusMessages.Xf";
        internal const string OctetStream = "application/octet-stream";
        internal const string TextHtml = "text/html";
    }

    internal class ErrorMessages
    {
        internal static string Ar => "ErrorMessages.Ar";
        internal static string Ed => "ErrorMessages.Ed";
        internal static string Gd => "ErrorMessages.Gd";
        internal static string Ip => "ErrorMessages.Ip";
        internal static string Nt => "ErrorMessages.Nt";
        internal static string Pq => "ErrorMessages.Pq";
        internal static string Rx => "ErrorMessages.Rx";
        internal static string Ug => "ErrorMessages.Ug";
        internal static string Vk => "ErrorMessages.Vk";
        internal static string Wp => "ErrorMessages.Wp";
        internal static string Yh => "ErrorMessages.Yh";
        // The root page.
        internal const string IndexFile = "index.html";
        internal const string TextHtml = "text/html";
        // Tag of preload links.
        internal const string LinkTag = "link";
    }

    internal class ErrorMessages2
    {
        internal static string E => "ErrorMessages2.E";
    }

    internal class FileMessages
    {
        internal static string Ae => "FileMessages.Ae";
        internal static string Cd => "FileMessages.Cd";
        internal static string Cr => "FileMessages.Cr";
        internal static string Da => "FileMessages.Da";
        internal static string Dq => "FileMessages.Dq";
        internal static string Dz => "FileMessages.Dz";
        internal static string Em => "FileMessages.Em";
        internal static string Fg => "FileMessages.Fg";
        internal static string Gf => "FileMessages.Gf";
        internal static string Pg => "FileMessages.Pg";
        internal static string Yd => "FileMessages.Yd";
        // URL list: save dir (and batch number).
        internal const string UrlListFormat = "{0}/url.txt";
        internal const string UrlListPartFormat = "{0}/url_{1}.txt";
        // Report rows and tables.
        internal const string FileRowFormat = "<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>";
        internal const string PageRowStartFormat = "<tr><td>{0}</td><td><a href=\"{1}\">{2}</a></td><td>";
        internal const string LinkFormat = "<p>{0}</p>";
        internal const string RowEnd = "</td></tr>";
        internal const string FailedUrlFormat = "<p>{0}</p>";
        internal const string ReportHead = "";
        internal const string FileTableStart = "<table>";
        internal const string PageTableStart = "<table>";
        internal const string TableEnd = "</table>";
    }

    internal class FormatStrings
    {
        internal static string F => "FormatStrings.F";
    }

    internal class FormatStrings2
    {
        internal static string Cl => "FormatStrings2.Cl";
        internal static string Go => "FormatStrings2.Go";
        internal static string Ps => "FormatStrings2.Ps";
        internal static string Ql => "FormatStrings2.Ql";
        internal static string Xx => "FormatStrings2.Xx";
    }

    internal class ProcessLabels
    {
        internal static string Cp => "ProcessLabels.Cp";
        internal static string Dk => "ProcessLabels.Dk";
        internal static string Gf => "ProcessLabels.Gf";
        internal static string Ja => "ProcessLabels.Ja";
        internal static string Jb => "ProcessLabels.Jb";
        internal static string Pa => "ProcessLabels.Pa";
        internal static string Qj => "ProcessLabels.Qj";
        internal static string Ry => "ProcessLabels.Ry";
        internal static string Wv => "ProcessLabels.Wv";
        internal static string Ww => "ProcessLabels.Ww";
    }

    internal class ProgressTexts
    {
        internal static string W => "ProgressTexts.W";
    }

    internal class Resources
    {
        internal static string Bg => "Resources.Bg";
        internal static string Bx => "Resources.Bx";
        internal static string Dv => "Resources.Dv";
        internal static string Jh => "Resources.Jh";
        internal static string Jl => "Resources.Jl";
        internal static string Nu => "Resources.Nu";
        internal static string Ou => "Resources.Ou";
        internal static string Rp => "Resources.Rp";
        internal static string Ti => "Resources.Ti";
        internal static string Vt => "Resources.Vt";
    }

    internal class HtmlTemplates
    {
        internal static string Cj => "HtmlTemplates.Cj";
        internal static string Ck => "HtmlTemplates.Ck";
        internal static string Lo => "HtmlTemplates.Lo";
        internal static string So => "HtmlTemplates.So";
        internal static string Zv => "HtmlTemplates.Zv";
        internal static string Wd => "HtmlTemplates.Wd";
        internal static string Yv => "HtmlTemplates.Yv";
        internal static string Db => "HtmlTemplates.Db";
        internal static string Uz => "HtmlTemplates.Uz";
        internal static string Eo => "HtmlTemplates.Eo";
        // Report page: title, body.
        internal const string ReportPageFormat = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{0}</title></head><body>{1}</body></html>";
    }

    internal class ConfigKeys
    {
        internal static string Ci => "ConfigKeys.Ci";
        internal static string Dy => "ConfigKeys.Dy";
        internal static string Eh => "ConfigKeys.Eh";
        internal static string Ff => "ConfigKeys.Ff";
        internal static string Iu => "ConfigKeys.Iu";
        internal static string Jp => "ConfigKeys.Jp";
        internal static string Ls => "ConfigKeys.Ls";
        internal static string Nb => "ConfigKeys.Nb";
        internal static string Pd => "ConfigKeys.Pd";
        internal static string Qc => "ConfigKeys.Qc";
        internal static string Su => "ConfigKeys.Su";
        internal static string Ta => "ConfigKeys.Ta";
        internal static string Th => "ConfigKeys.Th";
        internal static string Ub => "ConfigKeys.Ub";
        internal static string Wi => "ConfigKeys.Wi";
        internal static string Ws => "ConfigKeys.Ws";
        internal static string Yh => "ConfigKeys.Yh";
        internal static string Zv => "ConfigKeys.Zv";
        internal static string Xl => "ConfigKeys.Xl";
        // Redirect header.
        internal const string LocationHeader = "Location";
        // Task folder under D5.
        internal const string SearchDirFormat = "search/{0}";
        // Cached listing page.
        internal const string ListingPageFormat = "{0}{1}.html";
        // Content types whose root-relative links stay absolute.
        internal const string JavaScriptType = "javascript";
        internal const string CssType = "css";
        internal const string JsonType = "json";
        internal const string XmlType = "xml";
        // The watermark text, so it is not added twice.
        internal const string Zz = "CmsService.Gs";
    }

    internal class DefaultExtensions
    {
        internal static string Na => "DefaultExtensions.Na";
        internal static string Qw => "DefaultExtensions.Qw";
        internal static string Rd => "DefaultExtensions.Rd";
        internal const string Css = ".css";
        internal const string Js = ".js";
        internal const string Jpg = ".jpg";
        internal const string Swf = ".swf";
    }

    internal class MimeTypes
    {
        internal static string Aa => "MimeTypes.Aa";
        internal static string Ec => "MimeTypes.Ec";
        internal static string Vx => "MimeTypes.Vx";
        internal static string Xw => "MimeTypes.Xw";
        internal const string ImageJpeg = "image/jpeg";
        internal const string Script = "script";
        internal const string Css = "css";
        internal const string OctetStream = "application/octet-stream";
        internal const string HttpScheme = "http://";
        // Unregistered picture filters: from, width/height to, size to.
        internal const string Ql = "0";
        internal const string Aw = "99999";
        internal const string Jc = "99999";
        internal static string Ao => "MimeTypes.Ao";
        internal static string Is => "MimeTypes.Is";
        internal static string Mh => "MimeTypes.Mh";
        internal static string Ph => "MimeTypes.Ph";
        internal static string Qv => "MimeTypes.Qv";
        internal static string Tg => "MimeTypes.Tg";
        internal static string Tu => "MimeTypes.Tu";
        internal static string Wl => "MimeTypes.Wl";
    }

    internal class SuffixConfig
    {
        internal static string Hx => "SuffixConfig.Hx";
        internal static string Le => "SuffixConfig.Le";
        internal static string Lq => "SuffixConfig.Lq";
        internal static string Zi => "SuffixConfig.Zi";
        internal const string TargetAttr = "target";
        internal const string BlankTarget = "_blank";
        internal const string SelfTarget = "_self";
    }

    internal class Dg
    {
        internal static string Og => "Dg.Og";
    }

    internal class Dmy
    {
        internal static string Q => "Dmy.Q";
    }

    internal class Bzkg
    {
        internal static string J => "Bzkg.J";
    }

    internal class BlockKeys
    {
        internal static string Nv => "BlockKeys.Nv";
    }

    internal class LicenseFiles
    {
        internal static string A1() => "LicenseFiles.A1";
        internal static string A2() => "LicenseFiles.A2";
        internal static string A4() => "LicenseFiles.A4";
        /// <summary>The collection of the licence value, named after its type (Re.Update writes it).</summary>
        internal static string A3() => "Prs";
    }

    internal class Endpoints
    {
        internal static string GetC1() => "Endpoints.GetC1";
        internal static string GetC2() => "Endpoints.GetC2";
        internal static System.Collections.Generic.List<string> GetB3 => new System.Collections.Generic.List<string> { "Endpoints.GetB3" };
    }

    internal class Ui
    {
        internal static string A1() => "Ui.A1";
        internal static string A2() => "Ui.A2";
    }

    internal class FfHelper
    {
        internal static string A1() => "FfHelper.A1";
        internal static string A3() => "FfHelper.A3";
    }
}
