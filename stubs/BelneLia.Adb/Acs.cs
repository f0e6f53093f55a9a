// Stand-in for the data share record wrappers (BelneLia.Adb.Acs): each wrapper reads and writes the values kept on its record.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BelneLia.Adb.Interfaces;

namespace BelneLia.Adb.Acs
{
    /// <summary>
    /// Wraps one record of the data share. Values are kept per record, so two wrappers over the same record read
    /// what either of them wrote. A wrapper over no record reads the neutral value and keeps nothing.
    /// </summary>
    public partial class AcsBaseRecord
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, object>> RecordValues =
            new ConditionalWeakTable<object, Dictionary<string, object>>();

        public AcsBaseRecord(object record)
        {
            Record = record;
        }

        /// <summary>The record wrapped, or null.</summary>
        public object Record { get; private set; }

        public string ID
        {
            get { return Get<string>("ID"); }
            set { Set("ID", value); }
        }

        public string ObjectType()
        {
            return Get<string>("ObjectType");
        }

        protected T Get<T>(string name)
        {
            Dictionary<string, object> values;
            object value;
            if (Record != null && RecordValues.TryGetValue(Record, out values) && values.TryGetValue(name, out value) && value is T)
            {
                return (T)value;
            }
            return default(T);
        }

        protected void Set(string name, object value)
        {
            if (Record == null)
            {
                return;
            }
            RecordValues.GetOrCreateValue(Record)[name] = value;
        }

        /// <summary>Reads a value kept on the record, creating and keeping it first if there is none.</summary>
        protected T GetOrAdd<T>(string name) where T : class, new()
        {
            T value = Get<T>(name);
            if (value == null && Record != null)
            {
                value = new T();
                Set(name, value);
            }
            return value;
        }
    }

    /// <summary>The top record of a case's data share: project settings of the economic evaluation and the main flowsheet.</summary>
    public partial class AcsTopRecord : AcsBaseRecord
    {
        public AcsTopRecord(IAdbTop top)
            : base(top)
        {
        }

        /// <summary>The main flowsheet of the case; its record is the one kept under "Flowsheet", or none until the case's flowsheet is set.</summary>
        public AcsFlowsheet Flowsheet
        {
            get { return new AcsFlowsheet(Get<object>("Flowsheet")); }
            set { Set("Flowsheet", value == null ? null : value.Record); }
        }

        public ValueArray<string, double> Utilities
        {
            get { return Get<ValueArray<string, double>>("Utilities"); }
            set { Set("Utilities", value); }
        }

        public string EEProjectCurrency
        {
            get { return Get<string>("EEProjectCurrency"); }
            set { Set("EEProjectCurrency", value); }
        }

        public string EEWeightUnits
        {
            get { return Get<string>("EEWeightUnits"); }
            set { Set("EEWeightUnits", value); }
        }

        public string EEUtilityCostUnit
        {
            get { return Get<string>("EEUtilityCostUnit"); }
            set { Set("EEUtilityCostUnit", value); }
        }

        public int? EENumberofEvaluationErrors
        {
            get { return Get<int?>("EENumberofEvaluationErrors"); }
            set { Set("EENumberofEvaluationErrors", value); }
        }

        public int? EENumOverlayItems
        {
            get { return Get<int?>("EENumOverlayItems"); }
            set { Set("EENumOverlayItems", value); }
        }

        public string EEOverlayCategory
        {
            get { return Get<string>("EEOverlayCategory"); }
            set { Set("EEOverlayCategory", value); }
        }

        public bool AbeSeTransfer
        {
            get { return Get<bool>("AbeSeTransfer"); }
            set { Set("AbeSeTransfer", value); }
        }

        public bool AbeSimTransfer
        {
            get { return Get<bool>("AbeSimTransfer"); }
            set { Set("AbeSimTransfer", value); }
        }
    }

    /// <summary>A flowsheet record: its blocks, its name and the block that holds it.</summary>
    public partial class AcsFlowsheet : AcsBaseRecord
    {
        public AcsFlowsheet(object record)
            : base(record)
        {
        }

        public ValueArray<string, AcsBlock> Blocks
        {
            get { return GetOrAdd<ValueArray<string, AcsBlock>>("Blocks"); }
        }

        public string FlowsheetName
        {
            get { return Get<string>("FlowsheetName"); }
            set { Set("FlowsheetName", value); }
        }

        public AcsBlock ParentBlock
        {
            get { return Get<AcsBlock>("ParentBlock"); }
            set { Set("ParentBlock", value); }
        }

        /// <summary>
        /// The block at the path given, or null: a block of this flowsheet by its ID, or, for a dotted path such as
        /// "TPL1.K-100", the block K-100 of the "Simulation" sub-flowsheet of this flowsheet's block TPL1.
        /// </summary>
        public AcsBlock SimulationBlockFromPath(string path)
        {
            ValueArray<string, AcsBlock> blocks = Blocks;
            if (blocks == null || path == null)
            {
                return null;
            }
            int dot = path.IndexOf('.');
            int index = blocks.FindID(dot < 0 ? path : path.Substring(0, dot));
            AcsBlock block = index < 0 ? null : blocks.ValueAtLocation(index);
            if (block == null || dot < 0)
            {
                return block;
            }
            AcsFlowsheet subFlowsheet = block.SubFlowsheets.ValueAt("Simulation");
            return subFlowsheet == null ? null : subFlowsheet.SimulationBlockFromPath(path.Substring(dot + 1));
        }
    }

    /// <summary>A block record: its sub-flowsheets and the flowsheet it lies on.</summary>
    public partial class AcsBlock : AcsBaseRecord
    {
        public AcsBlock(object record)
            : base(record)
        {
        }

        public ValueArray<string, AcsFlowsheet> SubFlowsheets
        {
            get { return GetOrAdd<ValueArray<string, AcsFlowsheet>>("SubFlowsheets"); }
        }

        public AcsFlowsheet Parent
        {
            get { return Get<AcsFlowsheet>("Parent"); }
            set { Set("Parent", value); }
        }
    }

    /// <summary>A block with the costs and weights of its economic evaluation.</summary>
    public partial class AcsCostedBlock : AcsBlock
    {
        public AcsCostedBlock(object record)
            : base(record)
        {
        }

        public double? EquipmentCost
        {
            get { return Get<double?>("EquipmentCost"); }
            set { Set("EquipmentCost", value); }
        }

        public double? InstalledCost
        {
            get { return Get<double?>("InstalledCost"); }
            set { Set("InstalledCost", value); }
        }

        public double? InstalledWeight
        {
            get { return Get<double?>("InstalledWeight"); }
            set { Set("InstalledWeight", value); }
        }

        public double? Weight
        {
            get { return Get<double?>("Weight"); }
            set { Set("Weight", value); }
        }

        public double? UtilityCost
        {
            get { return Get<double?>("UtilityCost"); }
            set { Set("UtilityCost", value); }
        }
    }

    /// <summary>A unit-operation block with the costs and weights of its economic evaluation.</summary>
    public partial class AcsUoBlock : AcsCostedBlock
    {
        public AcsUoBlock(object record)
            : base(record)
        {
        }

        /// <summary>Whether the economic evaluation of the block is done; null when the data share holds no answer.</summary>
        public bool? IsEEEvaluated
        {
            get { return Get<bool?>("IsEEEvaluated"); }
            set { Set("IsEEEvaluated", value); }
        }

        /// <summary>Utility costs by utility name.</summary>
        public ValueArray<string, double> Utilitydata
        {
            get { return GetOrAdd<ValueArray<string, double>>("Utilitydata"); }
        }
    }

    /// <summary>A project equipment item of the economic evaluation: its tag, costs, weights and error texts.</summary>
    public partial class AcsProjectEquipment : AcsCostedBlock
    {
        public AcsProjectEquipment(object record)
            : base(record)
        {
        }

        public string UserTag
        {
            get { return Get<string>("UserTag"); }
            set { Set("UserTag", value); }
        }

        public string SizingErrors
        {
            get { return Get<string>("SizingErrors"); }
            set { Set("SizingErrors", value); }
        }

        public string EvaluationErrors
        {
            get { return Get<string>("EvaluationErrors"); }
            set { Set("EvaluationErrors", value); }
        }
    }

    /// <summary>An ordered list of values, each under an ID.</summary>
    public partial class ValueArray<TKey, TValue>
    {
        private readonly List<KeyValuePair<TKey, TValue>> _items = new List<KeyValuePair<TKey, TValue>>();

        public int Length
        {
            get { return _items.Count; }
        }

        public TKey IDAtLocation(int index)
        {
            return _items[index].Key;
        }

        public TValue ValueAtLocation(int index)
        {
            return _items[index].Value;
        }

        /// <summary>The location of the ID given, or -1.</summary>
        public int FindID(TKey id)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (EqualityComparer<TKey>.Default.Equals(_items[i].Key, id))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The value under the ID given; the default value when there is none.</summary>
        public TValue ValueAt(TKey id)
        {
            int index = FindID(id);
            return index < 0 ? default(TValue) : _items[index].Value;
        }

        public void Append(TKey id, TValue value)
        {
            _items.Add(new KeyValuePair<TKey, TValue>(id, value));
        }

        public void RemoveAtLocation(int index)
        {
            _items.RemoveAt(index);
        }
    }
}
