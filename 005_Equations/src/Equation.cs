/*
 * Models an equation as a name, a type and a tree of ICondition nodes reached through
 * RootCondition, plus a list of properties, a cache of value arrays per property and a map of
 * fields keyed by name. GetValues reads the cache first. On a miss it invokes the registered value
 * providers with this equation and a PropertyCondition, then checks the cache again. The
 * Properties and PropertyConditions setters rebuild the property list and drop cached values for
 * properties no longer listed. Equality compares the name, the type and the condition tree
 * recursively. XML reading rebuilds that tree through ReadCondition.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Integral.Common;

using Equations.Translators;

namespace Equations
{
	/// <summary>
	/// Summary description for Equation.
	/// </summary>
	[Serializable]
	public class Equation : IXmlNodeSerialization3
	{
		#region private variables
		
		/// <summary>
		/// Set to a new Guid string by the private constructor and settable through ID; Equals and
		/// GetHashCode ignore it.
		/// </summary>
		private string _id;
		private EquationType _equationType;
		private string _description;		
		private string _name;
		/// <summary>
		/// Every add path checks Contains and AddPropertyCondition and the setters skip nulls, so
		/// the list holds each property at most once; only the Properties setter sorts it.
		/// </summary>
		private List<Property> _properties;
		private ICondition _rootCondition;
		/// <summary>
		/// Keyed by Field.Name; when two fields share a name, the first one added is kept.
		/// </summary>
		[NonSerialized]
		private Dictionary<string, Field> _fieldMap = new Dictionary<string, Field>();

		/// <summary>
		/// SetValues never stores a null or empty array, so a key that is present always has at
		/// least one value.
		/// </summary>
		[NonSerialized]
		private Dictionary<Property, object[]> _values;
		[NonSerialized]
		private Property _defaultProperty = null;
		/// <summary>
		/// Null until AddValueProvider is called; GetValues invokes it only on a cache miss.
		/// </summary>
		[NonSerialized]
		private WeakMulticastDelegate _valueProvider = null;

		#endregion

		#region constructors

		/// <summary>
		/// Runs before both public constructors and gives each new equation a fresh Guid string as
		/// ID. _fieldMap is filled by its initializer instead. Fields marked NonSerialized are not
		/// carried by binary serialization and come back null, because deserialization runs neither
		/// constructors nor initializers; OnDeserialized makes the two dictionaries anew.
		/// </summary>
		private Equation()
		{
			this._id = System.Guid.NewGuid().ToString();
			this._description = null;
			this._properties = new List<Property>();
			this._defaultProperty = null;
			this._values = new Dictionary<Property, object[]>();			
			this._rootCondition = null;
		}

		/// <summary>
		/// _defaultProperty and _valueProvider stay null after binary deserialization, so the
		/// default property and the providers must be set again.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			this._fieldMap = new Dictionary<string, Field>();
			this._values = new Dictionary<Property, object[]>();
		}

		public Equation(string name, EquationType eqType)
			: this()
		{
			// Unlike Equation(string), this overload rejects a null or empty name and a null type.
			if(string.IsNullOrEmpty(name))
				throw new ArgumentNullException("Equation name");
			if(null == eqType)
				throw new ArgumentNullException("Equation Type");
			this._name = name;
			this._equationType = eqType;
		}

		public Equation(string name)
			: this()
		{
			this._name = name;
			// WriteXmlNode writes this same id and name, whatever Type actually holds.
			this._equationType = new EquationType(new Guid("8E29DB2C-B73C-41AE-911C-C7F9024D0CC3"), "System List");
		}

		#endregion	

		/// <summary>
		/// Please don't remove this code.
		/// It is based on Name only, so equal equations share a hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// A null Name hashes to 0. Equations with the same name but a different type or
			// condition tree share a hash but are still unequal.
			return null == Name ? 0 : StringComparer.CurrentCulture.GetHashCode(Name);
		}

		public override bool Equals(object obj)
		{
			Equation eq = obj as Equation;
			if (eq == null)
				return false;
			// Only the name, the type and the condition tree are compared; ID and Description are
			// not.
			if (string.Compare(eq.Name, Name) != 0)
				return false;
			if (!eq.Type.Equals(Type))
				return false;
			if (!CompareConditions(RootCondition, eq.RootCondition))
				return false;

			return true;
		}

		/// <summary>
		/// Two nulls are equal and one null is unequal. Otherwise the runtime types and operator
		/// ids must match, then each node's own payload, then the operands pairwise in order. So
		/// the same operands in a different order compare unequal.
		/// </summary>
		bool CompareConditions(ICondition cond1, ICondition cond2)
		{
			if (cond1 == null && cond2 == null)
				return true;
			if ((cond1 == null && cond2 != null) || (cond1 != null && cond2 == null))
				return false;

			if (!cond1.GetType().Equals(cond2.GetType()))
				return false;
			if (cond1.Operator.Id != cond2.Operator.Id)
				return false;

			if (cond1 is LeafCondition)
			{
				LeafCondition leaf1 = cond1 as LeafCondition;
				LeafCondition leaf2 = cond2 as LeafCondition;
				if (leaf1 == null || leaf2 == null)
					return false;

				// Two leaves that both hold a null Object count as equal here without their
				// operands being compared.
				if (leaf1.Object == null && leaf2.Object == null)
					return true;

				if (!object.Equals(leaf1.Object, leaf2.Object))
					return false;
			}
			else if (cond1 is PropertyCondition)
			{
				PropertyCondition p1 = cond1 as PropertyCondition;
				PropertyCondition p2 = cond2 as PropertyCondition;
				if (!object.Equals(p1.Property, p2.Property))
					return false;

				if (!object.Equals(p1.Object, p2.Object))
					return false;
			}

			if (cond1.Operands.Count != cond2.Operands.Count)
				return false;

			bool res = false;
			for (int i = 0; i < cond1.Operands.Count; ++i)
			{
				res = CompareConditions(cond1.Operands[i], cond2.Operands[i]);
				if (!res)
					return false;
			}

			return true;
		}

		#region public members

		/// <summary>
		/// Contains a unique identoifier
		/// </summary>
		public string ID
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		/// <summary>
		/// Contains the description about this equation.
		/// </summary>
		public string Description
		{
			get
			{
				return this._description;
			}
			set
			{
				this._description = value;
			}
		}

		/// <summary>
		/// Returns the type of Equation.
		/// </summary>
		public EquationType Type
		{
			get
			{
				return this._equationType;
			}
		}

		/// <summary>
		/// Name of the equation..
		/// </summary>
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		/// <summary>
		/// Returns the Root Condition.
		/// You can then traverse the tree of Conditions and inquire them.
		/// </summary>
		public ICondition RootCondition
		{
			get
			{
				return this._rootCondition;
			}
			set
			{
				this._rootCondition = value;
			}
		}

		/// <summary>
		/// Returns the default property condition on which recommendations are fecthed.
		/// </summary>
		public PropertyCondition DefaultProperty
		{
			// Only the Property is stored, so every read wraps it in a new PropertyCondition.
			// Setting null, or a condition with no Property, clears the default.
			get
			{
				if(null != this._defaultProperty)
					return new PropertyCondition(this._defaultProperty);

				return null;
			}
			set
			{
				if(null == value)
				{
					this._defaultProperty = null;
					return;
				}

				if(null == value.Property)
				{
					this._defaultProperty = null;
					return;
				}

				this._defaultProperty = value.Property;
			}
		}

		/// <summary>
		/// Adds a Property for parametric search.
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		public void AddPropertyCondition(PropertyCondition condition)
		{
			if(null == condition)
				throw new ArgumentNullException("condition");

			if(null == condition.Property)
				throw new ArgumentNullException("condition.Property");

			// Adding a property that is already listed is silently ignored.
			if(!this._properties.Contains(condition.Property))
				this._properties.Add(condition.Property);
		}

		/// <summary>
		/// Removes the Property Condition from conditions.
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		public void RemovePropertyCondition(PropertyCondition condition)
		{
			if(null == condition)
				return;

			if(null == condition.Property)
				return;

			// Cached values for the property stay in _values; only the Properties and
			// PropertyConditions setters prune the cache.
			this._properties.Remove(condition.Property);
		}

		/// <summary>
		/// Returns the Property conditions added manually to Equation.
		/// </summary>
		public PropertyCondition[] PropertyConditions
		{
			get
			{
				List<PropertyCondition> propConditions = new List<PropertyCondition>(this._properties.Count);
				foreach(Property prop in this._properties)
					propConditions.Add(new PropertyCondition(prop));

				return propConditions.ToArray();
			}
			set
			{					
				// The list is cleared and refilled through AddPropertyCondition, which drops
				// duplicates. Assigning null also empties the value cache.
				this._properties.Clear();

				if(null == value)
				{
					this._values.Clear();
					return;
				}

				foreach(PropertyCondition pc in value)
				{
					if(null == pc || null == pc.Property)
						continue;
                    
					this.AddPropertyCondition(pc);
				}

				// The keys are copied to an array first, because removing from a Dictionary while
				// enumerating its Keys throws InvalidOperationException.
				Property[] props = new Property[this._values.Count];
				this._values.Keys.CopyTo(props, 0);

				foreach(Property p in props)
				{
					if(!this._properties.Contains(p))
						this._values.Remove(p);
				}
			}
		}
		
		/// <summary>
		/// Returns the Values corresponding to the PropertyCondition.
		/// </summary>
		public object[] this[PropertyCondition condition]
		{
			get
			{
				if(null == condition)
					return new object[] { };
				if(null == condition.Property)
					return new object[] { };

				return this.GetValues(condition.Property);
			}
			set
			{
				if(null == condition)
					return;
				if(null == condition.Property)
					return;

				this.SetValues(condition.Property, value);
			}
		}

		public void AddValueProvider(PropertyConditionValueProvider provider)
		{
			this._valueProvider = WeakMulticastDelegate.CombineUnique(this._valueProvider, provider);
		}

		public void RemoveValueProvider(PropertyConditionValueProvider provider)
		{
			this._valueProvider = WeakMulticastDelegate.Remove(this._valueProvider, provider);
		}

		/// <summary>
		/// Rerturns the Properties which need to be used for recommendations.
		/// </summary>
		public Property[] Properties
		{
			get
			{
				return this._properties.ToArray();
			}

			set
			{					
				this._properties.Clear();

				if(null == value)
				{
					this._values.Clear();
					return;
				}

				foreach(Property p in value)
				{
					if(null == p)
						continue;
					if(this._properties.Contains(p))
						continue;
					this._properties.Add(p);
				}

				Property[] props = new Property[this._values.Count];
				this._values.Keys.CopyTo(props, 0);

				foreach(Property p in props)
				{
					if(!this._properties.Contains(p))
						this._values.Remove(p);
				}

				// Only this setter sorts the list, using Property's default comparer; the
				// PropertyConditions setter keeps the input order.
				this._properties.Sort();
			}
		}

		/// <summary>
		/// Returns the Values corresponding to the Property.
		/// </summary>
		public object[] this[Property property]
		{
			get
			{
				return this.GetValues(property);
			}
			set
			{
				this.SetValues(property, value);
			}
		}

		/// <summary>
		/// Returns a list of Values, for a Property
		/// </summary>
		/// <param name="property"></param>
		public object[] GetValues(Property property)
		{
			if (null == property)
				return new object[] {};

			object[] result;
			if(this._values.TryGetValue(property, out result))
				return result;

			// Reading the field once into a local means the null check and the invocation use the
			// same reference.
			WeakMulticastDelegate valueProvider = this._valueProvider;
			if(null != valueProvider)
			{
				try
				{
					// The invocation's return value is not used. A result appears only if a
					// provider stored values for this property on the equation passed as the first
					// argument; the second lookup then returns them.
					valueProvider.InvokeSafe(new object[] { this, new PropertyCondition(property) });
				}
				catch(Exception ex)
				{
					// Provider exceptions are only written to debug output, and the lookup falls
					// through to the cache check or the empty array.
					System.Diagnostics.Debug.WriteLine(ex.Message);
				}

				if(this._values.TryGetValue(property, out result))
					return result;
			}
		
			// Callers always get an array, never null; an empty result means no cached values and
			// no provider supplied any.
			return new object[] {};
		}

		/// <summary>
		/// Sets the suggested values for a Property
		/// </summary>
		/// <param name="property"></param>
		/// <param name="values"></param>
		public void SetValues(Property property, object[] values)
		{
			if (null == property)
				return;

			// For example, SetValues(p, null) or SetValues(p, new object[0]) removes p, so the
			// next GetValues(p) asks the providers again.
			if (null != values && values.Length > 0)
			{
				if(this._values.ContainsKey(property))
					this._values[property] = values;
				else
					this._values.Add(property, values);
			}
			else
				this._values.Remove(property);
		}

		/// <summary>
		/// Duplicate names are ignored, so an existing field under that name is not replaced.
		/// </summary>
		public void AddField(Field f)
		{
			if (!_fieldMap.ContainsKey(f.Name))
				_fieldMap.Add(f.Name, f);
		}

		public void RemoveField(Field f)
		{
			_fieldMap.Remove(f.Name);
		}

		public Field GetField(string fieldName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never added.
			return _fieldMap[fieldName];
		}

		/// <summary>
		/// Returns a new list, so callers can change it without touching the map.
		/// </summary>
		public List<Field> Fields()
		{
			List<Field> l = new List<Field>();
			l.AddRange(_fieldMap.Values);
			return l;
		}

		#endregion	

		#region XML Serialization

		/// <summary>
		/// Only the name, the fixed type attributes and the root condition are written. ID,
		/// Description, properties, values and fields are not written, and the root condition is
		/// written only when it derives from Condition.
		/// </summary>
		public void WriteXmlNode(XmlDocument xdoc, XmlNode parent)
		{
			XmlNode node = IntegralXmlHelper.AddXmlElement(xdoc, parent, "equation");
			
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "name", Name);
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "eqtypename", "System List");
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "eqtypeid", "8e29db2c-b73c-41ae-911c-c7f9024d0cc3");

			//serialize rootcondition as well.
			Condition rootCondition = RootCondition as Condition;
			if (null != rootCondition)
				rootCondition.WriteXmlNode(xdoc, node);
		}

		/// <summary>
		/// Only the name is read; Type keeps its constructed value. Each non-blank child replaces
		/// the previous root, so the last one wins.
		/// </summary>
		public void ReadXmlNode(XmlNode node)
		{
			Name = IntegralXmlHelper.GetXmlAttributeValue(node, "name");
			foreach (XmlNode rootNode in node.ChildNodes)
			{
				if(IsWhiteSpace(rootNode))
					continue;

				Condition condition = ReadCondition(rootNode);
				if (null != condition)
					//for now only one child will be supported v1.0.
					RootCondition = condition;
			}
		}

		/// <summary>
		/// A node with a non-empty "object" attribute becomes a PropertyCondition when both pName
		/// and pType are non-empty, and a LeafCondition otherwise. A node without it becomes a
		/// LogicalCondition, whose "operator" attribute defaults to LogicalOperator.Equal.Id.
		/// Children of every kind are parsed recursively into Operands. Example: object="5"
		/// pName="Size" pType="System.Int32" yields a PropertyCondition on Property("Size",
		/// typeof(int)) with the string "5".
		/// </summary>
		internal Condition ReadCondition(XmlNode node)
		{
			int opId = IntegralXmlHelper.GetXmlAttributeValueInt(node, "operator", LogicalOperator.Equal.Id);
			string type = IntegralXmlHelper.GetXmlAttributeValue(node, "type"),
					objectType = IntegralXmlHelper.GetXmlAttributeValue(node, "objtype"),
					objName = IntegralXmlHelper.GetXmlAttributeValue(node, "object"),
					propertyName = IntegralXmlHelper.GetXmlAttributeValue(node, "pName"),
					propertyType = IntegralXmlHelper.GetXmlAttributeValue(node, "pType");
			
			Condition cond;
			if(null != objName && !string.IsNullOrEmpty(objName))
			{
				string strValue = objName;
				if(string.IsNullOrEmpty(strValue))
					strValue = objName.ToString();
                     
				if(null != propertyName && !string.IsNullOrEmpty(propertyName) && null != propertyType
					&& !string.IsNullOrEmpty(propertyType))
				{					
					// Type.GetType returns null for a type name it cannot resolve, so the Property
					// may carry a null type.
					Property prop = new Property(propertyName, System.Type.GetType(propertyType));
					cond = new PropertyCondition(prop, strValue);
				}
				else 
                	cond = new LeafCondition(objName);
			}
			else
				cond = new LogicalCondition(LogicalOperator.GetInstance(opId));

			foreach (XmlNode chillNode in node.ChildNodes)
			{
				if(IsWhiteSpace(chillNode))
					continue;

				Condition childCond = ReadCondition(chillNode);
				if (null != childCond)
					cond.Operands.Add(childCond);
			}
		
			return cond;
		}

		/// <summary>
		/// Treats as blank a null node, or one with only whitespace text, no children and no
		/// attributes. That covers whitespace text between elements, and also an empty element with
		/// no attributes.
		/// </summary>
		private bool IsWhiteSpace(XmlNode node)
		{
			if(null == node)
				return true;
			
			if (string.IsNullOrEmpty(node.InnerText.Trim()))
			{
				if(!node.HasChildNodes)
				{
					if(null == node.Attributes)
						return true;

					if(0 == node.Attributes.Count)
						return true;
				}
			}
			
			return false;
		}
        
		#endregion

		#region IToString Members

		public override string ToString()
		{
			// The text form is whatever LogicalTextTranslator produces for the whole equation.
			return LogicalTextTranslator.Instance.Translate(this);
		}

		#endregion
	}
}
