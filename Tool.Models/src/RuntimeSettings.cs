/*
 * Process-wide static settings and state. Every member is static, so all code reading
 * RuntimeSettings shares one copy. Most members are plain properties, but Timestamp,
 * CurrentTimestamp, IsExpired, ExpiryDate, StatusText, HasNoTargets and CodeSet compute their
 * values on each read, some from Conf.Ts or ResourceStore. CurrentTimestamp also writes back when
 * read, and CodeSet is built once, on its first read.
 */
using DwrUtility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tool.Models
{
    internal class RuntimeSettings
    {
        public static string HostText { get; set; }
        internal static string[] ValueKeys { get; set; }
        internal static string ApiBaseUrl { get; set; }
        internal static string ApiKey { get; set; }
        internal static string ClientId { get; set; }
        internal static string ClientSecret { get; set; }
        internal static string AccessToken { get; set; }
        internal static string RefreshToken { get; set; }
        internal static string UserName { get; set; }
        internal static string[] TargetUrls { get; set; }
        /// <summary>
        /// TargetUrls and PendingItems start null, and HasNoTargets treats null the same as empty.
        /// </summary>
        internal static List<LabeledRecord> PendingItems { get; set; }
        internal static int MaxParallelism { get; set; }
        private static long StoredTimestamp { get; set; }
        /// <summary>
        /// The setter stores the value, but the getter returns ObjectExt.Max of it and Conf.Ts.
        /// What is read back therefore depends on Conf.Ts as well as on what was set.
        /// </summary>
        internal static long Timestamp
        {
            get
            {
                return ObjectExt.Max(StoredTimestamp, Conf.Ts);
            }
            set
            {
                StoredTimestamp = value;
            }
        }
        internal static Task UploadTask { get; set; }
        internal static int RetryCount { get; set; }
        internal static int TimeoutSeconds { get; set; }
        /// <summary>
        /// True when either TargetUrls or PendingItems is null or empty, so both must hold at least
        /// one item for this to be false. For example, two target URLs with an empty PendingItems
        /// list still gives true.
        /// </summary>
        internal static bool HasNoTargets { get { return TargetUrls == null || TargetUrls.Length == 0 || PendingItems == null || PendingItems.Count == 0; } }
    
        /// <summary>
        /// Compares CurrentTimestamp with ExpiryDate.Ticks, so CurrentTimestamp is treated here as
        /// a tick count. Reading this property also runs CurrentTimestamp's getter, which may raise
        /// LastTimestamp.
        /// </summary>
        internal static bool IsExpired { get { return CurrentTimestamp > ExpiryDate.Ticks; } }
        /// <summary>
        /// Parsed from ResourceStore.DecodedNinth by Convert.ToDateTime on every read. A non-null
        /// string that does not parse as a date throws FormatException here and from IsExpired.
        /// </summary>
        internal static DateTime ExpiryDate { get { return Convert.ToDateTime(ResourceStore.DecodedNinth); } }
        internal static string StatusText { get { return ResourceStore.DecodedEighth; } }
        internal static bool IncludeZeroCode { get; set; }
        
        
        /// <summary>
        /// IsVerbose and IsStrict start true. Every other non-nullable bool here starts false, and
        /// OptionalFlag starts null.
        /// </summary>
        internal static bool IsVerbose { get; set; } = true;
   
        internal static bool IsStrict { get; set; } = true;

        internal static Guid? SelectedGuid { get; set; }
        /// <summary>
        /// PageSize, PageIndex and DelayMilliseconds all start at zero.
        /// </summary>
        internal static int PageSize { get; set; } = 0;

        internal static int PageIndex { get; set; } = 0;
        internal static bool? OptionalFlag { get; set; }
        internal static HashSet<int> ExcludedCodes { get; set; }

        internal static int DelayMilliseconds { get; set; } = 0;
        internal static Task ShutdownTask { get; set; }

        internal static Task CancelTask { get; set; }

        internal static string Signature { get; set; }

        /// <summary>
        /// KeyValueFactory is null until assigned, so it must be set before anyone invokes it.
        /// </summary>
        internal static Func<KeyValue> KeyValueFactory { get; set; }


        private static long LastTimestamp { get; set; }
        /// <summary>
        /// The getter raises LastTimestamp to Conf.Ts whenever Conf.Ts is larger, then returns it,
        /// so reads never move backward unless the setter lowers the value. With LastTimestamp at
        /// 100, a Conf.Ts of 90 returns 100, and a Conf.Ts of 120 stores and returns 120.
        /// </summary>
        internal static long CurrentTimestamp
        {
            get
            {
                long v = Conf.Ts;
                if (LastTimestamp < v) LastTimestamp = v;
                return LastTimestamp;
            }
            set
            {
                LastTimestamp = value;
            }
        }

        internal static string Label { get; set; }

        private static HashSet<int> CodeSetCache { get; set; }
        /// <summary>
        /// Built on first read from the value 6, plus 0 if IncludeZeroCode is true at that moment.
        /// The set is then cached, so setting IncludeZeroCode later does not change it. Every
        /// caller gets the same HashSet instance, so adding to it changes it for everyone.
        /// </summary>
        internal static HashSet<int> CodeSet
        {
            get
            {
                if (CodeSetCache == null)
                {
                    CodeSetCache = new HashSet<int>() {6};
                    if (IncludeZeroCode) CodeSetCache.Add(0);
                }
                return CodeSetCache;
            }
        }

        internal static bool IsEnabled { get; set; }
    }
}
