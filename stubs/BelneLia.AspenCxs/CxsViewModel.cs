// Stand-in for the AspenCxs form view-model layer (BelneLia.AspenCxs.CxsViewModel): form parameters, the data provider over the case, watches.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BelneLia.AspenCxs.CxsViewModel
{
    public partial class CxvParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public partial class CxvParameterCollection : Collection<CxvParameter>
    {
        public CxvParameter Find(string name)
        {
            return this.FirstOrDefault(p => p != null && p.Name == name);
        }
    }

    /// <summary>Parameters shared by the views of one form container.</summary>
    public partial class CxvSharedParameters
    {
        private readonly CxvParameterCollection _parameters = new CxvParameterCollection();
        public CxvParameterCollection Parameters { get { return _parameters; } }
    }

    public partial class CxvActionResult
    {
        public CxvActionResult(bool succeeded, object result)
        {
            Succeeded = succeeded;
            Result = result;
        }

        public bool Succeeded { get; private set; }
        public object Result { get; private set; }
    }

    public partial interface ICxsDataWatch
    {
        void AddWatch(string path, string attribute);
        object[] Values { get; }
        event EventHandler ValuesChanged;
        void Unload();
    }

    /// <summary>Data access of a form: reads and writes through the case, and tells its watches when the cache is updated.</summary>
    public partial class CxsDataProvider
    {
        private readonly CxsCase _case;
        private readonly List<CxsDataWatch> _watches = new List<CxsDataWatch>();

        public CxsDataProvider(CxsCase cxsCase)
        {
            _case = cxsCase;
        }

        public object BatchGet(string path, string attribute, string units)
        {
            return _case == null ? null : _case.BatchGet(path, attribute);
        }

        public CxvActionResult InvokeAction(string path, string action)
        {
            return InvokeAction(path, action, false, null);
        }

        /// <summary>Actions run in the engine: the answer is the case's, and fails when it has none.</summary>
        public CxvActionResult InvokeAction(string path, string action, bool refresh, object[] arguments)
        {
            object result = _case == null ? null : _case.InvokeAction(path, action);
            return new CxvActionResult(result != null, result);
        }

        public ICxsDataWatch CreateWatch()
        {
            CxsDataWatch watch = new CxsDataWatch(this);
            _watches.Add(watch);
            return watch;
        }

        /// <summary>Tells every live watch that values may have changed.</summary>
        public void UpdateDataCache()
        {
            foreach (CxsDataWatch watch in _watches.ToArray())
                watch.RaiseValuesChanged();
        }

        public void PurgeDataCache()
        {
            UpdateDataCache();
        }

        private void Remove(CxsDataWatch watch)
        {
            _watches.Remove(watch);
        }

        private sealed class CxsDataWatch : ICxsDataWatch
        {
            private readonly CxsDataProvider _provider;
            private readonly List<KeyValuePair<string, string>> _items = new List<KeyValuePair<string, string>>();

            public CxsDataWatch(CxsDataProvider provider)
            {
                _provider = provider;
            }

            public event EventHandler ValuesChanged;

            public void AddWatch(string path, string attribute)
            {
                _items.Add(new KeyValuePair<string, string>(path, attribute));
            }

            public object[] Values
            {
                get { return _items.Select(i => _provider.BatchGet(i.Key, i.Value, null)).ToArray(); }
            }

            public void Unload()
            {
                _items.Clear();
                ValuesChanged = null;
                _provider.Remove(this);
            }

            internal void RaiseValuesChanged()
            {
                EventHandler handler = ValuesChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }
    }
}
