// Stand-in for the AspenCxs batch request (BelneLia.AspenCxs): a list of path/attribute requests and the values answered for them.
using System.Collections.Generic;

namespace BelneLia.AspenCxs
{
    public partial class CxsBatchRequestData
    {
        private readonly List<KeyValuePair<string, string>> _requests = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<KeyValuePair<string, string>, object> _answers = new Dictionary<KeyValuePair<string, string>, object>();

        public IList<KeyValuePair<string, string>> Requests { get { return _requests; } }

        public void AddRequest(string path, string attribute)
        {
            _requests.Add(new KeyValuePair<string, string>(path, attribute));
        }

        /// <summary>Stores the values answered for the requests, in the order they were added.</summary>
        public void UpdateRequestValues(object[] values)
        {
            if (values == null)
                return;
            for (int i = 0; i < _requests.Count && i < values.Length; i++)
                _answers[_requests[i]] = values[i];
        }

        public object GetValue(string path, string attribute)
        {
            object value;
            return _answers.TryGetValue(new KeyValuePair<string, string>(path, attribute), out value) ? value : null;
        }
    }
}
