// Stand-in for Prism (not served here): the key/value list behind navigation and dialog parameters.
using System.Collections;
using System.Collections.Generic;

namespace Prism.Common
{
    public abstract class ParametersBase : IEnumerable
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key) => _entries.Exists(e => e.Key == key);

        // A missing key or a stored null gives default(T).
        public T GetValue<T>(string key)
        {
            foreach (KeyValuePair<string, object> e in _entries)
            {
                if (e.Key == key)
                {
                    return e.Value == null ? default(T) : (T)e.Value;
                }
            }
            return default(T);
        }

        // For the collection initializers ({ { "key", value } }).
        IEnumerator IEnumerable.GetEnumerator() => _entries.GetEnumerator();
    }
}
