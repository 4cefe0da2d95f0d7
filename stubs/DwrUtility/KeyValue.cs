// Stand-in for the maker's DwrUtility library (not served by any registry): only the members the project calls.
namespace DwrUtility
{
    public class KeyValue : KeyValue<string, string>
    {
        public KeyValue() { }

        public KeyValue(string key, string value) : base(key, value) { }
    }

    public class KeyValue<TKey, TValue>
    {
        public KeyValue() { }

        public KeyValue(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }
}
