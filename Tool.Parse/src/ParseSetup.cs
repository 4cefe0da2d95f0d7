/*
 * Holds two separate jobs. ReadStyleSheet reads the saved text of one stylesheet resource and,
 * when that text parses, collects what it refers to into a new AssetCatalog. ConfigureMappings
 * sets up LiteDB storage once: it calls StoreMappings.All and then tells the global BsonMapper to
 * leave HTML-related members of five entity types out of stored documents.
 */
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
    class ParseSetup
    {
        internal static string ReadStyleSheet(LinkResource obj, out AssetCatalog data)
        {
            // The return value cannot show whether parsing worked. A blank sheet and an unparsable
            // sheet both return their text with data left null, so callers must check data.
            data = null;
            string sheet = obj.ReadSheet();
            if (sheet.IsWhiteSpace())
            {
                return sheet;
            }

            if (!StyleSheetParser.AsSheet(sheet, out StyleSheet doc))
            {
                return sheet;
            }

            // A new catalog for each call keeps the results of different sheets apart.
            data = new AssetCatalog();
            var param = new CssSource()
            {
                Guid = obj.Guid,
                Url = obj.ObjectUrl,
                Uri = obj.ObjectUrl.ToRepairedUri(),
                Css = sheet,
            };
            // ParseOptions.Sheet decides which kinds of links CollectLinks collects for this single sheet.
            Chd.CollectLinks(doc, param, ref data, ParseOptions.Sheet);
            return sheet;
        }

        /// <summary>
        /// Guards against running ConfigureMappings twice. IsConfigured is set before the work, so a failure inside still
        /// counts as done.
        /// </summary>
        static bool IsConfigured { get; set; } = false;
        internal static void ConfigureMappings()
        {
            if (IsConfigured)
            {
                return;
            }

            IsConfigured = true;
            try
            {
                // StoreMappings.All runs first. If it throws, the outer catch skips every Ignore
                // call below. Each Ignore method has its own try, so one failing does not stop the
                // ones after it.
                StoreMappings.All();
                IgnorePageItem();
                IgnoreLinkItem();
                IgnoreScriptReference();
                IgnoreFlashReference();
                IgnorePictureReference();
            }
            catch (Exception ex)
            {
            }
        }
        static void IgnorePageItem()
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
        static void IgnoreLinkItem()
        {
            try
            {
                // LinkItem and ScriptReference also drop HtmlNode. FlashReference and
                // PictureReference below drop only HtmlAttribute.
                BsonMapper.Global.Entity<LinkItem>()
                .Ignore(m => m.HtmlAttribute)
                .Ignore(p => p.HtmlNode);
            }
            catch (Exception ex)
            {
            }
        }
        static void IgnoreScriptReference()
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
        static void IgnoreFlashReference()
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
        static void IgnorePictureReference()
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
