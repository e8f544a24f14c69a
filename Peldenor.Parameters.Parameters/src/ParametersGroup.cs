/*
 * Models a tree of parameter choices and picks one option for each category from requested values.
 * A ParametersGroup maps categories to CategoryNodes. Each CategoryNode lists ValueNode options,
 * and each ValueNode is itself a ParametersGroup whose sub-categories apply only when that option
 * is chosen. Building runs top-down through CreateChildren and ValueNode.CreateElements, which
 * also collect every mapped name reachable under a category. Selection walks the tree with
 * TraverseParameterTree and descends only into the option chosen for each category, so
 * sub-categories of options that were not chosen are skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telnedex.Utils;
using Telnedex.Model;
using MoreLinq.Extensions;

namespace Peldenor.Parameters.Parameters
{
    using TupleType = Tuple<ValueNode[], HashSet<string>>;


    public class ParametersGroup
    {
        /// <summary>
        /// Mapped category names that accept any requested text. The set is shared by every group,
        /// filled by the constructor and read in CategoryNode.SelectedNode.
        /// </summary>
        public static readonly HashSet<string> PRESELECTION_CATEGORIES = new HashSet<string>();

        private readonly Dictionary<ParameterCategory, CategoryNode> _children;
        private static ValueNode FindSelectedNodeOrDefault(CategoryNode categoryNode, PropertyMatcher propertyMatching, PropertiesSelection preselected, Dictionary<string, string> invalidParametersMap, bool caseSensitive)
        {
            var mappedCategory = categoryNode.MappedCategory;
            // The matcher and the preselected value are both looked up by mapped name. A null
            // preselected value makes Select return the default.
            var matcher = propertyMatching?.matcher((mappedCategory));
            var preselectedValue = ExtractValue(preselected, mappedCategory);
            return categoryNode.Select(matcher, preselectedValue, invalidParametersMap, caseSensitive);
        }

        private static void TraverseParameterTree(ParametersGroup root, Func<CategoryNode, IEnumerable<ValueNode>> categoryAction, Func<ValueNode, IEnumerable<CategoryNode>> valueAction = null)
        {
            // When no valueAction is given, every sub-category of a visited value is walked.
            var valAction = new Func<ValueNode, IEnumerable<CategoryNode>>(node => valueAction == null ? node.Children.Values : valueAction(node));
            // Declared as null first so that handleCategory can capture it. It is assigned before
            // any call happens, which lets the two lambdas recurse into each other.
            Action<ValueNode> handleValue = null;
            Action<CategoryNode> handleCategory = node =>
            {
                // Only the value nodes returned here are descended into, and the selection callers
                // return just the chosen node.
                foreach (var val in categoryAction(node))
                {
                    handleValue(val);
                }
            };
            handleValue = node =>
            {
                foreach (var cat in valAction(node))
                {
                    handleCategory(cat);
                }
            };

            foreach (var node in root.Children.Values)
            {
                handleCategory(node);
            }
        }

        public static Dictionary<ParameterCategory, Tuple<ValueNode[], HashSet<string>>> CreateChildren(Dictionary<ParameterCategory, DisplayEntry[]> tables, ParameterTreeBranch[] entries, string printerType)
        {
            Dictionary<ParameterCategory, TupleType> nodes = new Dictionary<ParameterCategory, TupleType>();
            entries.ForEach(item =>
            {
                // If a category is listed twice, only the last branch is kept.
                nodes[item.category] = ValueNode.CreateElements(tables, item.category, item.defaultId, CollectionsExtensions.ToArrayNotNull(item.nodes), printerType);
            });
            return nodes;
        }

        private static string ExtractValue(PropertiesSelection preselected, string mappedCategory)
        {
            // A blank mapped name gives no preselection, so the category keeps its default.
            if (String.IsNullOrWhiteSpace(mappedCategory)) return null;
            return preselected?.Get(mappedCategory);
        }

        private string _printerType;

        public ParametersGroup(Dictionary<ParameterCategory, Tuple<ValueNode[], HashSet<string>>> children, string printerType)
        {
            Dictionary<ParameterCategory, CategoryNode> childrenCopy = new Dictionary<ParameterCategory, CategoryNode>();
            children.ForEach(pair =>
            {
                var node = pair.Value.Item1;
                var keys = pair.Value.Item2;
                var cat = pair.Key;
                // Each tuple pairs the option nodes with the set of mapped names found under that
                // category. Numeric categories get nodes that check ranges.
                childrenCopy[cat] = ParametersUtils.IsNumericType(cat) ? (CategoryNode) new NumericCategoryNode(node, keys, cat, this, printerType) : new CategoryNode(node, keys, cat, this, printerType);
            });
            _children = childrenCopy;
            _printerType = printerType;

            // Reserving some categories needed for 'preselected' parameters rendering
            PRESELECTION_CATEGORIES.Add(ParametersUtils.GetMappedParameter(ParameterCategory.SOURCE_FILE));           
        }

        public Dictionary<ParameterCategory, CategoryNode> Children => _children;

        public PropertiesSelection DefaultValues()
        {
            PropertiesSelection defaults = new PropertiesSelection();
            // With no preselection every category resolves to its default, so the result maps each
            // mapped name on the default branch to its default value.
            ExtractSelection(defaults, null, null, null, false);
            return defaults;
        }

        private PropertiesSelection SelectValues(PropertiesSelection preselected, Dictionary<string, string> invalidParametersMap, bool caseSensitive)
        {
            PropertiesSelection defaults = new PropertiesSelection();
            ExtractSelection(defaults, null, preselected, invalidParametersMap, caseSensitive);
            return defaults;
        }

        private void ExtractSelection(PropertiesSelection selectionMap, PropertyMatcher propertyMatching, PropertiesSelection preselected, Dictionary<string, string> invalidParametersMap, bool caseSensitive)
        {
            TraverseParameterTree(this, categoryValues =>
            {
                var value = FindSelectedNodeOrDefault(categoryValues, propertyMatching, preselected, invalidParametersMap, caseSensitive);
                // The map is keyed by mapped name, so categories that share a name overwrite each
                // other and the last one visited wins.
                selectionMap[categoryValues.MappedCategory] = value.Value;
                return new[] { value };
            });
        }

        private Dictionary<string, string>  ValidateValues(PropertiesSelection preselected, Dictionary<string, string> invalidParametersMap,
            PropertyMatcher propertyMatching = null, bool caseSensitive = false)
        {
            // The selection results are discarded. The walk runs only so that Select records
            // unmatched or out-of-range values into invalidParametersMap, which is then returned
            // as passed in.
            TraverseParameterTree(this, categoryValues =>
            {
                return new[] { FindSelectedNodeOrDefault(categoryValues, propertyMatching, preselected, invalidParametersMap, caseSensitive) };
            });

            return invalidParametersMap;
        }

        public void CreateSelection<T>(Dictionary<string, T> resultParams, PropertiesCollection preselected, Dictionary<string, string> invalidParametersMap, Func<SelectionNode, T> transform, bool caseSensitive)
        {
            TraverseParameterTree(this, items =>
            {
                var mappedCategory = items.MappedCategory;             
                // preselected must not be null. Its matcher, when present, maps a category name to
                // a predicate that is tried before plain value comparison.
                var matcher = preselected.matcher?.Invoke((mappedCategory));
                var preselectedValue = preselected.Get(mappedCategory);

                // Slice height should be compared with accuracy
                if (mappedCategory.Equals("sliceHeight"))
                {
                    // Both sides are parsed with the invariant culture; a non-numeric requested
                    // value matches no option.
                    matcher = (val) =>
                        Double.TryParse(preselectedValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var requested) &&
                        SliceHeightUtils.Equals(double.Parse(val.Value, CultureInfo.InvariantCulture), requested);
                }



                var node = items.Select(matcher, preselectedValue, invalidParametersMap, caseSensitive);
                var result = transform(node);
                // A null transform result leaves the category out of resultParams, but the
                // sub-categories of its chosen option are still visited.
                if (result != null)
                {
                    resultParams[mappedCategory] = result;
                }

                return new[] { node };
            });
        }

    }

    public class ValueNode : ParametersGroup, SelectionNode
    {
        private readonly DisplayEntry _value;
        public readonly bool _isDefault;
        private readonly VarValue[] _vars;
        private readonly string _mappedCategory;

        public static Tuple<ValueNode[], HashSet<string>> CreateElements(Dictionary<ParameterCategory, DisplayEntry[]> tables, ParameterCategory category, int defaultId, ParameterTreeReference[] entries, string printerType)
        {
            // Throws KeyNotFoundException when tables has no entry for the category.
            var table = tables[category];
            // defaultId is an entry id, not a position. With ids [3, 7] and defaultId 7 the index
            // is 1, so only the second ValueNode is flagged as default.
            var defaultEntryIndex = entries.FindIndex(entry => entry.id == defaultId);
            if (defaultEntryIndex == -1)
            {
                throw new Exception("Invalid default displayEntry for category: " + category + " index:" + defaultId);
            }

            var categoryName = ParametersUtils.GetMappedParameter(category, printerType);

            // Starts with this category's mapped name and gains the mapped names of every
            // sub-category under any option. For example, "a" with "b" under one option and "c"
            // under another gives {"a","b","c"}.
            var keys = new HashSet<string>() {categoryName};
            return new Tuple<ValueNode[], HashSet<string>>(entries.Select((item, index) =>
                {
                    // item.id indexes the category's DisplayEntry array directly. The error below
                    // reports the option's position, not its id.
                    var dEntry = table[item.id];
                    if (dEntry == null)
                    {
                        throw new Exception("Invalid displayEntry for category: " + category +
                                            " index:" + index);
                    }
                    // Recurses through CreateChildren, so the whole subtree under this option is
                    // built before its node.
                    var children = CreateChildren(tables, CollectionsExtensions.ToArrayNotNull(item.children), printerType);
                    children.ForEach(value =>
                    {
                        value.Value.Item2.ForEach(subKey => keys.Add(subKey)); 
                    });
                    return new ValueNode(dEntry, (index == defaultEntryIndex),
                        CollectionsExtensions.ToArrayNotNull(item.vars), categoryName, children, printerType);
                }).ToArray(), keys);
        }

        /// <summary>
        /// The base constructor wraps the children into CategoryNodes, so the sub-categories exist
        /// once construction returns.
        /// </summary>
        public ValueNode(DisplayEntry value, bool isDefault, VarValue[] vars, string mappedCategory, Dictionary<ParameterCategory, Tuple<ValueNode[], HashSet<string>>> children, string printerType) : base(children, printerType)
        {
            _value = value;
            _isDefault = isDefault;
            _vars = vars;
            _mappedCategory = mappedCategory;
        }

        private bool Matches(string valueStr, Predicate<INameValue> matcher, bool caseSensitive)
        {
            if (_value != null)
            {
                // The matcher is tried first, so it can accept an option whose value text differs
                // from the request.
                if ((matcher != null) && matcher(_value))
                {
                    return true;
                }

                if (_value.matches(valueStr, caseSensitive))
                {
                    return true;
                }
            }
            return false;
        }

        public VarValue[] Vars => _vars;

        public string Value => _value?.Value;

        public string MappedCategory => _mappedCategory;

        public INameValue DisplayEntry => _value;


        public bool IsDefault => _isDefault;

        public bool isSelected(string preselection, Predicate<INameValue> matcher, bool caseSensitive)
        {
            // When nothing is requested, the option counts as selected only if it is the default.
            if (preselection == null)
            {
                return _isDefault;
            }
            return Matches(preselection, matcher, caseSensitive);
        }

        public SelectionNode[] Options(ParameterCategory category, out SelectionNode defaultNode)
        {
            // A value without that sub-category returns null and a null default rather than
            // throwing.
            if (!Children.TryGetValue(category, out var child))
            {
                defaultNode = null;
                return null;
            }

            defaultNode = child.getDefault();
            return child.Values.Select(val => (SelectionNode) val).ToArray();
        }
    }

    public class CategoryNode
    {
        private readonly ValueNode[] _values;
        /// <summary>
        /// Mapped names of this category and of all sub-categories below any of its options.
        /// </summary>
        private readonly HashSet<string> _keys;
        private readonly int _defaultIndex;
        private readonly ParameterCategory _category;
        private readonly string _mappedCategory;
        private readonly ParametersGroup _parentGroup;
        protected string _printerType;

        public CategoryNode(ValueNode[] nodes, HashSet<string> keys, ParameterCategory category, ParametersGroup parent, string printerType)
        {
            _keys = keys;
            _values = nodes;
            // The first option flagged as default is used, and CreateElements flags exactly one.
            _defaultIndex = nodes.FindIndex(v => v._isDefault);
            if (_values[_defaultIndex] == null)
            {
                throw new Exception("No default value node for category: " + category);
            }
            _category = category;
            _mappedCategory = ParametersUtils.GetMappedParameter(category, printerType);
            _parentGroup = parent;
            _printerType = printerType;
        }

        public string MappedCategory => _mappedCategory;

        public ParameterCategory Category => _category;

        public ValueNode[] Values => _values;

        public ISet<string> Keys => _keys;

        public ValueNode getDefault()
        {
            return _values[_defaultIndex];
        }

        public ValueNode Select(Predicate<INameValue> matcher, string preselectedValue, IDictionary<string, string> invalidParametersMap, bool caseSensitive)
        {
            // No request means the default is used, and nothing is recorded as invalid.
            if (preselectedValue == null)
            {
                return getDefault();
            }

            ValueNode selected = SelectedNode(matcher, preselectedValue, invalidParametersMap, caseSensitive);

            // no matching option found
            if (selected == null)
            {
                selected = getDefault();
                // Example: with options "a" (the default) and "b" and a request for "c", the "a"
                // node is returned and invalidParametersMap[MappedCategory] is set to "c". A null
                // map skips the recording.
                if (invalidParametersMap != null)
                {
                    invalidParametersMap[_mappedCategory] = preselectedValue;
                }
            }

            return selected;
        }

        protected virtual ValueNode SelectedNode(Predicate<INameValue> matcher, string preselectedValue, IDictionary<string, string> invalidParametersMap, bool caseSensitive)
        {
            // Returns the first option, in array order, for which isSelected holds.
            var createdNode = _values.FirstOrDefault(node => node.isSelected(preselectedValue, matcher, caseSensitive));
            if (createdNode == null && ParametersGroup.PRESELECTION_CATEGORIES.Contains(MappedCategory))
            {
                // Categories in PRESELECTION_CATEGORIES accept any request. A new node named
                // "selected" carries the requested text, the default's Vars and no sub-categories,
                // and it is not added to _values.
                return new ValueNode(new DisplayEntry(preselectedValue, ParameterValueRestrictions.SELECTED), false, getDefault().Vars, MappedCategory, new Dictionary<ParameterCategory, Tuple<ValueNode[], HashSet<string>>>(), _printerType);
            }
            return createdNode;
        }
    }

    public class NumericCategoryNode : CategoryNode
    {
        private readonly double? _min;
        private readonly double? _max;
        private readonly double? _value;
        private readonly double? _disabled;
        /// <summary>
        /// Sentinel for an undefined value, chosen for each category in the constructor. It is
        /// matched before the range check.
        /// </summary>
        private readonly double _undefinedValue;
        /// <summary>
        /// Built once on first use and then reused for every undefined request.
        /// </summary>
        private readonly Lazy<ValueNode> _undefinedNode;

        public NumericCategoryNode(ValueNode[] nodes, HashSet<string> keys, ParameterCategory category, ParametersGroup parent, string printerType) : base(nodes, keys, category, parent, printerType)
        {
            // Bounds and sentinels come from options whose names equal these restriction names,
            // ignoring case. A missing option or a blank value leaves the field null, and
            // non-numeric text makes Double.Parse throw here.
            _min = NodeVal(nodes, ParameterValueRestrictions.MIN);
            _max = NodeVal(nodes, ParameterValueRestrictions.MAX);
            _value = NodeVal(nodes, ParameterValueRestrictions.DEFAULT);
            _disabled = NodeVal(nodes, ParameterValueRestrictions.DISABLED_VALUE);
            _undefinedValue = category == ParameterCategory.BRAID_LINE_WIDTH ? -1000 : -1;
            _undefinedNode = new Lazy<ValueNode>(CreateUndefined);
        }

        private ValueNode CreateUndefined()
        {
            return new ValueNode(
                new DisplayEntry(_undefinedValue.ToString(CultureInfo.InvariantCulture),
                    ParameterValueRestrictions.UNDEFINED_VALUE), false, getDefault().Vars,
                MappedCategory, Empty, _printerType);
        }

        /// <summary>
        /// Looked up again on each use, and null when no option is named disabledValue.
        /// </summary>
        private ValueNode Disabled => Node(Values, ParameterValueRestrictions.DISABLED_VALUE);

        private static ValueNode Node(ValueNode[] nodes, string name)
        {
            return nodes.FirstOrDefault(node => string.Equals(node.DisplayEntry.Name, name, StringComparison.InvariantCultureIgnoreCase));
        }

        private static double? NodeVal(ValueNode[] nodes, string name)
        {
            var node = Node(nodes, name);
            if (node == null) return null;
            var value = node.DisplayEntry.Value;
            return String.IsNullOrWhiteSpace(value) ? (double?) null : Double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only read: ParametersGroup copies entries into its own dictionary, so all created nodes
        /// can share this empty map.
        /// </summary>
        private static readonly Dictionary<ParameterCategory, Tuple<ValueNode[], HashSet<string>>>  Empty= new Dictionary<ParameterCategory, Tuple<ValueNode[], HashSet<string>>>();

        private static bool IsTheSame(double val, double pseudoNullVal)
        {
            // Uses an absolute tolerance of 1e-9, so 0.30000000000000004 and 0.3 count as equal.
            return Math.Abs(val - pseudoNullVal) < 0.000000001;
        }

        protected override ValueNode SelectedNode(Predicate<INameValue> matcher, string preselectedValue, IDictionary<string, string> invalidParametersMap, bool caseSensitive)
        {
            // Parsing uses the invariant culture and allows thousands separators, so "1,000" reads
            // as 1000.
            var mappedCategory = MappedCategory;
            // Non-numeric text matches no option; the matcher and case setting are not used for numeric
            // categories.
            if (!Double.TryParse(preselectedValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var val))
            {
                return null;
            }
            // The order matters: the disabled and undefined sentinels are accepted before the
            // range check, so they pass even when they lie outside min and max.
            if (_disabled.HasValue && IsTheSame(val, _disabled.Value))
            {
                return Disabled;
            }

            if (IsTheSame(val, _undefinedValue))
            {
                return _undefinedNode.Value;
            }

            // Ordinary options other than these special entries are never matched by text here,
            // and any other number in range gets a new node below.
            if (_value.HasValue && IsTheSame(val, _value.Value))
            {
                return getDefault();
            }

            // Bounds are inclusive. Out-of-range values are written straight into
            // invalidParametersMap, so a map is needed whenever a numeric category gets a request
            // that parses. For example, with min 0.1 and max 0.5, "0.6" records "0.6" and Select
            // falls back to the default.
            if (_min.HasValue && _min.Value > val)
            {
                invalidParametersMap[mappedCategory] = preselectedValue;
                return null;
            }

            if (_max.HasValue && _max.Value < val)
            {
                invalidParametersMap[mappedCategory] = preselectedValue;
                return null;
            }

            // Each accepted number gets a new node named "selected" with the normalized text, the
            // default's Vars and no sub-categories.
            return new ValueNode(new DisplayEntry(ParametersUtils.NormalizeValue(val), ParameterValueRestrictions.SELECTED), false, getDefault().Vars, MappedCategory, Empty,  _printerType);
        }
    }


}
