using DwrUtility;
using ExCSS;
using HtmlAgilityPack;
using LiteDB;
using System;
using System.Linq;
using Tool.Common;
using Tool.Models;

namespace Tool.Parse
{
    class Pms
    {
        /// <summary>
        /// Returns the sheet text in every case. data is null when the sheet is blank or cannot be
        /// parsed, so callers must check it before use.
        /// </summary>
        internal static string Inc(LinkResource obj, out AssetCatalog data)
        {
            data = null;
            string sheet = obj.ReadSheet();
            if (sheet.IsWhiteSpace())
            {
                return sheet;
            }

            if (!Pen.AsSheet(sheet, out StyleSheet doc))
            {
                return sheet;
            }

            data = new AssetCatalog();
            var param = new CssSource()
            {
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                Uri = obj.ObjectUrl.ToUr(),
                Css = sheet,
            };
            // Ndf.C decides which kinds of links CollectLinks collects for this single sheet.
            Chd.Gu(doc, param, ref data, ParseOptions.Sheet);
            return sheet;
        }

        /// <summary>
        /// Guards against running ConfigureMappings twice. IsConfigured is set before the work, so a failure inside still
        /// counts as done.
        /// </summary>
        static bool F { get; set; } = false;
        internal static void A()
        {
            if (F)
            {
                return;
            }

            F = true;
            try
            {
                // Exceptions are swallowed here and in each Ignore method, so a failed mapping
                // step does not stop the ones after it.
                Cks.All();
                IgnoreD7();
                IgnoreD8();
                IgnoreD10();
                IgnoreD14();
                IgnoreD16();
            }
            catch (Exception ex)
            {
            }
        }
        static void IgnoreD7()
        {
            try
            {
                // Keeps these HTML-related members out of LiteDB documents for PageItem and the types
                // below. This mapping is on BsonMapper.Global, so it must run before those types
                // are first stored.
                BsonMapper.Global.Entity<PageItem>()
                .Ignore(m => m.HtmlAttribute)
                .Ignore(p => p.PageHyperLink);
            }
            catch (Exception ex)
            {
            }
        }
        static void IgnoreD8()
        {
            try
            {
                BsonMapper.Global.Entity<LinkItem>()
                .Ignore(m => m.HtmlAttribute)
                .Ignore(p => p.HtmlNode);
            }
            catch (Exception ex)
            {
            }
        }
        static void IgnoreD10()
        {
            try
            {
                BsonMapper.Global.Entity<ScriptReference>()
                .Ignore(m => m.HtmlAttribute)
                .Ignore(p => p.HtmlNode);
            }
            catch (Exception ex)
            {
            }
        }
        static void IgnoreD14()
        {
            try
            {
                BsonMapper.Global.Entity<FlashReference>()
                .Ignore(m => m.HtmlAttribute);
            }
            catch (Exception ex)
            {
            }
        }
        static void IgnoreD16()
        {
            try
            {
                BsonMapper.Global.Entity<PictureReference>()
                .Ignore(m => m.HtmlAttribute);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
