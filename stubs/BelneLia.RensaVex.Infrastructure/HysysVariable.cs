// Stand-in for the engine's bindable variables (BelneLia.RensaVex.Infrastructure): a value under a moniker of an engine object, read and written through the engine store.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Unity;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>
    /// A value of an engine object (the object's handle plus a moniker), as a bindable property.
    /// Setting Value writes it to the engine as the shell writes (HysysEngineStore.WriteValue); reading Value reads what the engine holds.
    /// </summary>
    public partial class HysysVariable : INotifyPropertyChanged, IDisposable
    {
        private readonly HysysEngineStore _store;
        private string _key;

        public HysysVariable(IUnityContainer container, long handle, string moniker)
        {
            Moniker = moniker ?? string.Empty;
            _store = HysysEngineStore.Shared;
            Handle = handle;
            _store.ValueChanged += OnStoreValueChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private long _handle;

        /// <summary>The engine object the moniker is relative to; setting another one re-targets the variable.</summary>
        public long Handle
        {
            get { return _handle; }
            set
            {
                _handle = value;
                _key = HysysEngineStore.Combine(_store.PathOf(value) ?? string.Empty, Moniker);
                OnPropertyChanged("Value");
                OnPropertyChanged("Enabled");
            }
        }
        public string Moniker { get; private set; }

        /// <summary>The full moniker the value is kept under in the engine.</summary>
        public string FullMoniker { get { return _key; } }

        protected HysysEngineStore Store { get { return _store; } }

        /// <summary>Whether the engine holds a value under this moniker.</summary>
        public bool HasValue { get { return _store.HasValue(_key); } }

        public virtual object Value
        {
            get { return HasValue ? (object)_store.GetText(_key) : null; }
            set { _store.WriteText(_key, value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture)); }
        }

        /// <summary>The option labels the engine lists for this variable ("value=label" lines, or plain labels numbered from 0).</summary>
        public List<string> Options
        {
            get
            {
                var labels = new List<string>();
                foreach (var pair in ReadOptions()) labels.Add(pair.Value);
                return labels;
            }
        }

        /// <summary>The engine values that go with Options, position for position.</summary>
        public List<int> OptionValues
        {
            get
            {
                var values = new List<int>();
                foreach (var pair in ReadOptions()) values.Add(pair.Key);
                return values;
            }
        }

        private List<KeyValuePair<int, string>> ReadOptions()
        {
            var result = new List<KeyValuePair<int, string>>();
            string text = _store.GetText(_key + HysysEngineStore.OptionList);
            if (string.IsNullOrEmpty(text)) return result;
            int index = 0;
            foreach (var raw in text.Split(new[] { '\n', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string line = raw.Trim('\r');
                int eq = line.IndexOf('=');
                int value;
                if (eq > 0 && int.TryParse(line.Substring(0, eq), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    result.Add(new KeyValuePair<int, string>(value, line.Substring(eq + 1)));
                else
                    result.Add(new KeyValuePair<int, string>(index, line));
                index++;
            }
            return result;
        }

        private string _enabledMoniker;
        private bool _enableOnFalse;

        /// <summary>An engine flag (relative to the variable's object) that says whether the value can be changed.</summary>
        public string EnabledMoniker
        {
            get { return _enabledMoniker; }
            set { _enabledMoniker = value; OnPropertyChanged("Enabled"); }
        }

        /// <summary>With EnabledMoniker: the value can be changed while the flag is false instead of true.</summary>
        public bool EnableOnFalse
        {
            get { return _enableOnFalse; }
            set { _enableOnFalse = value; OnPropertyChanged("Enabled"); }
        }

        private string EnabledKey
        {
            get { return string.IsNullOrEmpty(_enabledMoniker) ? null : HysysEngineStore.Combine(_store.PathOf(Handle) ?? string.Empty, _enabledMoniker); }
        }

        /// <summary>Whether the value can be changed: always without EnabledMoniker, else as the engine flag says.</summary>
        public bool Enabled
        {
            get
            {
                string key = EnabledKey;
                if (key == null) return true;
                bool flag = _store.GetValue(key) != 0;
                return EnableOnFalse ? !flag : flag;
            }
        }

        /// <summary>Stops following the engine's changes.</summary>
        public void Dispose()
        {
            _store.ValueChanged -= OnStoreValueChanged;
        }

        /// <summary>Tells the bindings to read the value again.</summary>
        public void Refresh() { OnPropertyChanged("Value"); }

        protected virtual void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        // The store reports a value under its real path, which a moniker naming a case's flowsheet ("FlowSht.1") leads to.
        private void OnStoreValueChanged(string fullMoniker)
        {
            string key = _store.RealMoniker(_key);
            if (string.Equals(fullMoniker, key, StringComparison.OrdinalIgnoreCase))
            {
                OnPropertyChanged("Value");
            }
            else if (EnabledKey != null && string.Equals(fullMoniker, _store.RealMoniker(EnabledKey), StringComparison.OrdinalIgnoreCase))
            {
                OnPropertyChanged("Enabled");
            }
            else if (string.Equals(fullMoniker, key + HysysEngineStore.OptionList, StringComparison.OrdinalIgnoreCase))
            {
                OnPropertyChanged("Options");
                OnPropertyChanged("OptionValues");
            }
        }

        public override string ToString() { return Convert.ToString(Value, CultureInfo.InvariantCulture) ?? string.Empty; }
    }

    /// <summary>
    /// A yes/no engine value: true while the engine holds TrueValue (1 unless set), false otherwise;
    /// setting true stores TrueValue, false stores FalseValue (0 unless set). Null while the engine holds none.
    /// </summary>
    public partial class HysysBooleanVariable : HysysVariable
    {
        public HysysBooleanVariable(IUnityContainer container, long handle, string moniker) : base(container, handle, moniker) { }

        private double _trueValue = 1;
        private double _falseValue = 0;

        public double TrueValue
        {
            get { return _trueValue; }
            set { _trueValue = value; OnPropertyChanged("Value"); }
        }

        public double FalseValue
        {
            get { return _falseValue; }
            set { _falseValue = value; OnPropertyChanged("Value"); }
        }

        public override object Value
        {
            get { return HasValue ? (object)(Store.GetValue(FullMoniker) == TrueValue) : null; }
            set
            {
                bool? flag = value as bool?;
                if (flag == null && value != null) flag = Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
                Store.WriteValue(FullMoniker, flag.GetValueOrDefault() ? TrueValue : FalseValue);
            }
        }
    }

    /// <summary>A whole-number engine value; null while the engine holds none.</summary>
    public partial class HysysIntegerVariable : HysysVariable
    {
        public HysysIntegerVariable(IUnityContainer container, long handle, string moniker) : base(container, handle, moniker) { }

        public override object Value
        {
            get { return HasValue ? (object)(int)Store.GetValue(FullMoniker) : null; }
            set { Store.WriteValue(FullMoniker, value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture)); }
        }
    }

    /// <summary>A real engine value; null while the engine holds none.</summary>
    public partial class HysysRealVariable : HysysVariable
    {
        public HysysRealVariable(IUnityContainer container, long handle, string moniker) : base(container, handle, moniker) { }

        public override object Value
        {
            get { return HasValue ? (object)Store.GetValue(FullMoniker) : null; }
            set { Store.WriteValue(FullMoniker, value == null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture)); }
        }
    }

    /// <summary>A text engine value; null while the engine holds none.</summary>
    public partial class HysysTextVariable : HysysVariable
    {
        public HysysTextVariable(IUnityContainer container, long handle, string moniker) : base(container, handle, moniker) { }

        public override object Value
        {
            get { return HasValue ? (object)Store.GetText(FullMoniker) : null; }
            set { Store.WriteText(FullMoniker, value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture)); }
        }
    }

    /// <summary>
    /// An enumerated engine value shown as a position in Map: the engine keeps Map[position], Value
    /// reads back the position of the engine's value in Map (null when it is not in Map).
    /// Without a Map the engine value is the position.
    /// </summary>
    public partial class HysysMappedEnumVariable : HysysVariable
    {
        public HysysMappedEnumVariable(IUnityContainer container, long handle, string moniker) : base(container, handle, moniker) { }

        public List<int> Map { get; set; }

        public override object Value
        {
            get
            {
                if (!HasValue) return null;
                int engineValue = (int)Store.GetValue(FullMoniker);
                if (Map == null) return engineValue;
                int position = Map.IndexOf(engineValue);
                return position < 0 ? (object)null : position;
            }
            set
            {
                if (value == null) return;
                int position = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                int engineValue = position;
                if (Map != null)
                {
                    if (position < 0 || position >= Map.Count) return;
                    engineValue = Map[position];
                }
                Store.WriteValue(FullMoniker, engineValue);
            }
        }
    }
}
