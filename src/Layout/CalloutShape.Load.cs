/*
 * Rebuilds a CalloutShape from a deserialized JSON dictionary. It sets Kind from the "Label"
 * number, then refills Attributes from the "Rows" object and Frames from the "Tables" object,
 * passing each nested entry through the matching Logger converter.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Layout
{
	internal partial class CalloutShape
	{
		public virtual void Load(Dictionary<object, object> json)
		{
			// Unboxing must name the exact boxed type, so the value is read as long before it is
			// narrowed to int and the enum.
			this.Kind = (HandleKind)(int)(long)DictionaryValues.Get(json, "Label");
			// Clearing first makes Load replace the old entries rather than merge into them. A
			// missing "Rows" key leaves Attributes empty.
			this.Attributes.Clear();
			if (DictionaryValues.Get(json, "Rows") != null)
			{
				Dictionary<object, object> dictionary = ((JObject)DictionaryValues.Get(json, "Rows")).ToObject<Dictionary<object, object>>();
				foreach (KeyValuePair<object, object> keyValuePair in dictionary)
				{
					this.Attributes.Add((string)keyValuePair.Key, Logger.ConvertToItemMap(((JObject)DictionaryValues.Get(dictionary, (string)keyValuePair.Key)).ToObject<Dictionary<object, object>>()));
				}
			}
			// Frames follows the same rule: a missing "Tables" key leaves it empty.
			this.Frames.Clear();
			if (DictionaryValues.Get(json, "Tables") != null)
			{
				Dictionary<object, object> dictionary2 = ((JObject)DictionaryValues.Get(json, "Tables")).ToObject<Dictionary<object, object>>();
				foreach (KeyValuePair<object, object> keyValuePair2 in dictionary2)
				{
					this.Frames.Add((string)keyValuePair2.Key, Logger.ConvertToRuleMap(((JObject)DictionaryValues.Get(dictionary2, (string)keyValuePair2.Key)).ToObject<Dictionary<object, object>>()));
				}
			}
		}
	}
}
