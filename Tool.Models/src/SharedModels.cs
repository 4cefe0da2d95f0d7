/*
 * Small shared data types: a report callback paired with a request context, error and environment
 * descriptions, completion hooks, element buckets, extract, export and import rule settings, and
 * simple keyed records. EnvironmentInfo is the only type that computes values: three of its
 * properties read the current process environment on each access. SignedKey and CounterRecord take
 * a new identifier from MassTransit's NewId when constructed, while LabeledRecord leaves its Guid
 * at Guid.Empty until set. Collection properties here start null, except in JsBundle and
 * JsBundleByKind, whose lists start empty.
 */
using MassTransit;
using System.Collections.Generic;
using System;

namespace Tool.Models
{
    internal class ReportHandler
    {
        /// <summary>
        /// Null until set; invoking it unassigned throws NullReferenceException, so callers check
        /// it or use Reporter?.Invoke.
        /// </summary>
        public Action<LogEntry> Reporter { get; set; }
        public RequestContext Context { get; set; }
    }

    internal class ErrorInfo
    {
        public string Title { get; set; }
        public string Message { get; set; } 
        public string Error { get; set; }
    }

    internal class EnvironmentInfo
    {
        /// <summary>
        /// These three have no setters and are read live on each access, so a serializer or a later
        /// read reports the user, machine and OS of the process at that moment, not at
        /// construction.
        /// </summary>
        public string UserName { get { return Environment.UserName; } }
        public string MachineName { get { return Environment.MachineName; } }
        public string OsVersion { get { return Environment.OSVersion.ToString(); } }

        public string Title { get; set; }
        public string Body { get; set; }
        public string Author { get; set; }
        public string Category { get; set; }
        public string Status { get; set; }
        public string Notes { get; set; }
    }

    internal class TaskHooks
    {
        /// <summary>
        /// Both hooks are null until assigned; OtherItems is a Func, so the extra LinkReference
        /// items are produced only when a caller invokes it.
        /// </summary>
        public Action Completed { get; set; }
        public Func<List<LinkReference>> OtherItems { get; set; }
    }



    internal class ElementContext
    {
        internal Element Elements { get; set; }
        internal Dynamics Dynamics { get; set; }
        internal Layout Layout { get; set; }
    }

    /// <summary>
    /// Unlike PageAssets, these lists start null, so each must be created before anything is added.
    /// </summary>
    internal class ElementBuckets
    {
        public List<ElementMatch> Page { get; set; }
        public List<ElementMatch> Link { get; set; }
        public List<ElementMatch> Script { get; set; }
        public List<ElementMatch> Picture { get; set; }

        public List<ElementMatch> BgImg { get; set; }
        public List<ElementMatch> Font { get; set; }
        public List<ElementMatch> Flash { get; set; }
        public List<ElementMatch> File { get; set; }
    }

    internal class ExtractRule
    {
        /// <summary>
        /// A List, so checking whether an extension is present scans it entry by entry.
        /// </summary>
        public List<string> Exts { get; set; }
        public string Dir { get; set; }
        public ExtractOptions Options { get; set; }
        public string Pre { get; set; }
        public string End { get; set; }
    }

    internal class ExtractOptions
    {
        public string Query { get; set; }
        public List<string> Attr { get; set; }
        public bool AcceptAll { get; set; }
    }

    internal class ExportRule
    {
        public List<string> Exts { get; set; }
        public string Dir { get; set; }
        public string Word { get; set; }
        public bool HasPhrase { get; set; }
    }


    internal class ImportRule
    {
        /// <summary>
        /// A HashSet, so membership checks take constant time; with the default case-sensitive
        /// comparer ".JPG" and ".jpg" are distinct unless the set is built with a case-insensitive
        /// comparer.
        /// </summary>
        public HashSet<string> Exts { get; set; }
        public string Dir { get; set; }
        public string Field { get; set; }    
        public string PrefixText { get; set; }
        public string End { get; set; }
        public bool IsGrouped { get; set; }
        public bool IsUncommon { get; set; }
        public bool IsOther { get; set; }
    }



    internal class NameValue
    {
        
        public string Name { get; set; }
        public string Value { get; set; }
        public string Kind { get; set; }
    }

    internal class BinaryItem
    {
        public string Label { get; set; }
        public int Length { get; set; }
        public byte[] Data { get; set; }    
    }

    internal class JsBundle
    {
        public List<string> Js { get; set; } = new List<string>();
        public List<NameValue> JsDetails { get; set; } = new List<NameValue>();

        public List<string> Css { get; set; } = new List<string>();
        public List<string> Picture { get; set; } = new List<string>();
        public List<string> Page { get; set; } = new List<string>();
        public List<NameValue> Page1 { get; set; } =new List<NameValue>();
    }

    internal class JsBundleByKind
    {
        public List<LinkReference> Js { get; set; } = new List<LinkReference>();
        public List<LinkReference> Css { get; set; } = new List<LinkReference>();
        public List<LinkReference> Picture { get; set; } = new List<LinkReference>();
        public List<LinkReference> Page { get; set; } = new List<LinkReference>();
    }

    internal class SignedKey: IIdentified
    {
        /// <summary>
        /// NewId.NextGuid yields time-ordered identifiers, so keys created later sort after earlier
        /// ones; an object initializer can still replace the value.
        /// </summary>
        public Guid Id { get; set; } = NewId.NextGuid();
        public string Key { get; set; }
        public string Signature { get; set; }
    }

    internal class CounterRecord : IIdentified
    {
        public Guid Id { get; set; } = NewId.NextGuid();
        /// <summary>
        /// Int64 allows counts past int.MaxValue (2,147,483,647) without overflow.
        /// </summary>
        public Int64 Count { get; set; }
    }

    internal class PairItem 
    {
        internal string Code { get; set; }
        internal string Text { get; set; }
    }

    internal class LabeledRecord
    {
        /// <summary>
        /// Unlike SignedKey, the Id here is not generated and stays Guid.Empty until assigned.
        /// </summary>
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Text { get; set; }
    }    
}
