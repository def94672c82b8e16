/*
 * Saves a diagram element's kind, opacity, center, rotation step, scale factors, lock and
 * visibility into a key-value dictionary, and restores all but the kind from one. Both methods
 * build each key with ResourceStrings.Resolve and the same number, so a value round-trips only
 * while those numbers stay matched.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Layout
{
	public abstract partial class DiagramElement
	{
		/// <summary>
		/// Fills the caller's dictionary in place and returns that same instance, so overrides can
		/// add their own entries and chain the call.
		/// </summary>
		public virtual Dictionary<object, object> WriteState(Dictionary<object, object> state, bool full)
		{
			state[ResourceStrings.Resolve(24340)] = (int)Kind;
			state[ResourceStrings.Resolve(24349)] = Opacity;
			state[ResourceStrings.Resolve(24360)] = CenterX;
			state[ResourceStrings.Resolve(24371)] = CenterY;
			state[ResourceStrings.Resolve(24382)] = RotationStep;
			state[ResourceStrings.Resolve(24393)] = WidthScaleFactor;
			state[ResourceStrings.Resolve(24404)] = HeightScaleFactor;
			state[ResourceStrings.Resolve(24415)] = IsLocked;
			state[ResourceStrings.Resolve(24424)] = IsVisible;
			return state;
		}

		public virtual void ReadState(Dictionary<object, object> state)
		{
			Opacity = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24349)));
			CenterX = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24360)));
			CenterY = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24371)));
			// The value is unboxed as long before narrowing to int, so the dictionary must hold a
			// long here; a boxed int would make the cast throw.
			RotationStep = (int)(long)DictionaryReader.Get(state, ResourceStrings.Resolve(24382));
			WidthScaleFactor = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24393)));
			HeightScaleFactor = SortOrder.ToDouble(DictionaryReader.Get(state, ResourceStrings.Resolve(24404)));
			IsLocked = (bool)DictionaryReader.Get(state, ResourceStrings.Resolve(24415));
			IsVisible = (bool)DictionaryReader.Get(state, ResourceStrings.Resolve(24424));
		}
	}
}
