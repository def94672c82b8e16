using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Layout
{
	public abstract partial class DiagramElement
	{
		public virtual Dictionary<object, object> WriteState(Dictionary<object, object> state, bool full)
		{
			// Each key must match the one ReadState reads. Kind is written but never read back.
			state[ResourceStrings.Resolve(24340)] = (int)Kind;
			state[ResourceStrings.Resolve(24349)] = FirstValue;
			state[ResourceStrings.Resolve(24360)] = ScaleX;
			state[ResourceStrings.Resolve(24371)] = ScaleY;
			state[ResourceStrings.Resolve(24382)] = Level;
			state[ResourceStrings.Resolve(24393)] = FourthValue;
			state[ResourceStrings.Resolve(24404)] = Depth;
			state[ResourceStrings.Resolve(24415)] = FlagOne;
			state[ResourceStrings.Resolve(24424)] = FlagTwo;
			return state;
		}

		public virtual void ReadState(Dictionary<object, object> state)
		{
			FirstValue = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24349)));
			ScaleX = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24360)));
			ScaleY = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24371)));
			// The stored value must be a boxed long. The int that WriteState boxes, if read back
			// without a serialization round trip, makes this unboxing throw InvalidCastException.
			Level = (int)(long)DictionaryReader.Get(state, ResourceStrings.Resolve(24382));
			FourthValue = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24393)));
			Depth = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24404)));
			// If the entry comes back null, this unboxing throws NullReferenceException.
			FlagOne = (bool)DictionaryReader.Get(state, ResourceStrings.Resolve(24415));
			FlagTwo = (bool)DictionaryReader.Get(state, ResourceStrings.Resolve(24424));
		}
	}
}
