/*
 * Describes one sized entry: two base values, a Phase unit and an integer multiplier. Integer
 * scaled values are computed from them on demand, and a display label is formatted from them. The
 * static builders read each entry's fields from ValueTable at fixed key offsets through
 * CreateEntry. They decide which groups of entries to include by comparing the current platform
 * with table values. BuildAllSets joins the standard list, one automatic entry, the optional list
 * and a final entry that may be flagged empty. FillDictionary and LoadFromDictionary use the same
 * resolved keys, so the public fields and the display string can round-trip through a dictionary.
 */
using System;
using System.Collections.Generic;

namespace Layout
{
	public class Measurement
	{
		/// <summary>
		/// Receives the constructor's width argument, and BaseWidth receives the height argument;
		/// ScaledLength and ScaledWidth follow the same pairing.
		/// </summary>
		public double BaseLength;
		public double BaseWidth;
		public Phase Unit;
		/// <summary>
		/// Set from the dpi argument and used as the final factor in ScaleValue.
		/// </summary>
		public int Multiplier;
		public bool IsVisible;
		/// <summary>
		/// Text that DisplayText may return instead of the formatted size; it can be null, as for
		/// the last entry of BuildAllSets.
		/// </summary>
		private string displayStr;
		public bool IsEmpty;
		public bool IsAutomatic;

		/// <summary>
		/// Cached scaled values. They start from table values, not from a computation, and the
		/// getters overwrite them.
		/// </summary>
		private int _width;
		private int _height;

		/// <summary>
		/// Leaves every field at its default, so both caches start at 0; LoadFromDictionary can
		/// fill the public fields afterwards.
		/// </summary>
		public Measurement()
		{
		}

		public Measurement(double width, double height, Phase unit, int dpi, bool is_user_sizes, string displayString)
		{
			this.BaseLength = width;
			this.BaseWidth = height;
			this.Unit = unit;
			this.Multiplier = dpi;
			this.IsVisible = is_user_sizes;
			this.displayStr = displayString;

			this._width = ValueTable.Get(25468);
			this._height = ValueTable.Get(25472);

			// Both flags start from table values; CreateAutomaticEntry and BuildAllSets overwrite
			// one of them after construction.
			this.IsEmpty = ValueTable.Get(25476) != 0;
			this.IsAutomatic = ValueTable.Get(25480) != 0;
		}

		public int ScaledLength
		{
			get
			{
				// The cache is recomputed only while it is at or below the table threshold. Once
				// it is above that threshold, later changes to BaseLength, Unit or Multiplier no
				// longer change the returned value.
				if (this._width <= ValueTable.Get(23128))
				{
					_width = ScaleValue(BaseLength, Unit, Multiplier);
				}
				return _width;
			}
		}

		public int ScaledWidth
		{
			get
			{
				if (this._height <= ValueTable.Get(23132))
				{
					_height = ScaleValue(BaseWidth, Unit, Multiplier);
				}
				return _height;
			}
		}

		public string DisplayText
		{
			get
			{
				// IsEmpty is checked before IsAutomatic, and both take precedence over the
				// formatted size text.
				if (this.IsEmpty)
				{
					return ResourceStrings.Resolve(27562);
				}
				if (this.IsAutomatic)
				{
					return this.displayStr;
				}
				string text = null;
				// For the one unit value chosen by the table, the scaled integers are shown; for
				// every other unit, the base doubles pass through FormatNumber. Both branches use
				// the same format, with the unit name as the third argument.
				if ((int)this.Unit == ValueTable.Get(23136))
				{
					text = string.Format(ResourceStrings.Resolve(27593), this.ScaledLength, this.ScaledWidth, UnitName(this.Unit));
				}
				else
				{
					text = string.Format(ResourceStrings.Resolve(27593), FormatNumber(this.BaseLength), FormatNumber(this.BaseWidth), UnitName(this.Unit));
				}
				// A non-null displayStr longer than the table length replaces the formatted text;
				// a null or shorter one keeps it.
				if (this.displayStr != null)
				{
					if (this.displayStr.Length > ValueTable.Get(23140))
					{
						return this.displayStr;
					}
				}
				return text;
			}
		}

		public string Label
		{
			get
			{
				return this.DisplayText;
			}
		}

		/// <summary>
		/// Idle multiplies by dpi; Active and Paused also multiply by a table factor; Finished
		/// passes the number through. The int cast truncates toward zero, so 2.5 under Idle with
		/// dpi 96 gives 240, and 2.51 gives 240 as well. An unknown unit returns a table value.
		/// </summary>
		public static int ScaleValue(double number, Phase measure_unit, int dpi)
		{
			switch (measure_unit)
			{
				case Phase.Idle:
					return (int)(number * dpi);
				case Phase.Active:
					return (int)(number * ValueTable.GetDouble(23144) * dpi);
				case Phase.Paused:
					return (int)(number * ValueTable.GetDouble(23152) * dpi);
				case Phase.Finished:
					return (int)number;
				default:
					return ValueTable.Get(23160);
			}
		}

		/// <summary>
		/// Reverses ScaleValue by dividing in double arithmetic, so 240 under Idle with dpi 96
		/// gives 2.5. A dpi of 0 yields infinity, or NaN when number is also 0, rather than an
		/// exception. Because the inverse is not exact, values truncated by ScaleValue are not
		/// recovered.
		/// </summary>
		public static double UnscaleValue(int number, Phase measure_unit, int dpi)
		{
			switch (measure_unit)
			{
				case Phase.Idle:
					return (double)number / (double)dpi;
				case Phase.Active:
					return number / (ValueTable.GetDouble(23164) * dpi);
				case Phase.Paused:
					return number / (ValueTable.GetDouble(23172) * dpi);
				case Phase.Finished:
					return number;
				default:
					return ValueTable.GetDouble(23180);
			}
		}

		/// <summary>
		/// Any unit outside the four cases gets an empty name, so the formatted text ends without
		/// one.
		/// </summary>
		public static string UnitName(Phase measure_unit)
		{
			switch (measure_unit)
			{
				case Phase.Idle:
					return ResourceStrings.Resolve(27620);
				case Phase.Active:
					return ResourceStrings.Resolve(19314);
				case Phase.Paused:
					return ResourceStrings.Resolve(19319);
				case Phase.Finished:
					return ResourceStrings.Resolve(27633);
				default:
					return "";
			}
		}

		/// <summary>
		/// string.Format without a provider uses the current culture, so the decimal separator
		/// depends on it.
		/// </summary>
		public static string FormatNumber(double number)
		{
			return string.Format(ResourceStrings.Resolve(20204), number);
		}

		/// <summary>
		/// Reads one record starting at valueKey: a double at +0 and another at +8, the unit at
		/// +16, the multiplier at +20, and the visibility flag at +24. For 23284, the fields come
		/// from 23284, 23292, 23300, 23304 and 23308, and the next record starts 28 keys later.
		/// </summary>
		private static Measurement CreateEntry(int valueKey, string displayString)
		{
			return new Measurement(ValueTable.GetDouble(valueKey), ValueTable.GetDouble(valueKey + 8), (Phase)ValueTable.Get(valueKey + 16), ValueTable.Get(valueKey + 20), ValueTable.Get(valueKey + 24) != 0, displayString);
		}

		/// <summary>
		/// Automatic records carry one more flag at +28, so they span 32 keys; 23252 plus 32 is
		/// 23284, where the next plain record begins.
		/// </summary>
		private static Measurement CreateAutomaticEntry(int valueKey, string displayString)
		{
			Measurement measurement = CreateEntry(valueKey, displayString);
			measurement.IsAutomatic = ValueTable.Get(valueKey + 28) != 0;
			return measurement;
		}

		public static List<Measurement> BuildStandardSet()
		{
			List<Measurement> list = new List<Measurement>();
			// These are the defaults for the three groups. Only the matching platform branch below
			// overrides them, and any other platform keeps them. The byte cast keeps only the low
			// 8 bits, so a table value of 256 counts as false.
			bool includeFirstGroup = (byte)ValueTable.Get(23188) != 0;
			bool includeSecondGroup = (byte)ValueTable.Get(23192) != 0;
			bool includeThirdGroup = (byte)ValueTable.Get(23196) != 0;
			PlatformKind platform = PlatformInfo.GetCurrent();
			if ((int)platform == ValueTable.Get(23200))
			{
				includeFirstGroup = (byte)ValueTable.Get(23204) != 0;
				includeSecondGroup = (byte)ValueTable.Get(23208) != 0;
				includeThirdGroup = (byte)ValueTable.Get(23212) != 0;
			}
			else if ((int)platform == ValueTable.Get(23216))
			{
				includeFirstGroup = (byte)ValueTable.Get(23220) != 0;
				includeSecondGroup = (byte)ValueTable.Get(23224) != 0;
				includeThirdGroup = (byte)ValueTable.Get(23228) != 0;
			}
			else if ((int)platform == ValueTable.Get(23232) || (int)platform == ValueTable.Get(23236))
			{
				includeFirstGroup = (byte)ValueTable.Get(23240) != 0;
				includeSecondGroup = (byte)ValueTable.Get(23244) != 0;
				includeThirdGroup = (byte)ValueTable.Get(23248) != 0;
			}

			// The entries are appended in a fixed order, and group flags insert entries at several
			// points. An entry's position in the list therefore depends on the platform.
			list.Add(CreateAutomaticEntry(23252, ResourceStrings.Resolve(27646)));
			list.Add(CreateEntry(23284, ResourceStrings.Resolve(27675)));
			list.Add(CreateEntry(23312, ResourceStrings.Resolve(27716)));
			list.Add(CreateEntry(23340, ResourceStrings.Resolve(27749)));
			list.Add(CreateEntry(23368, ResourceStrings.Resolve(27760)));
			list.Add(CreateEntry(23396, ResourceStrings.Resolve(27771)));
			list.Add(CreateEntry(23424, ResourceStrings.Resolve(27800)));
			list.Add(CreateEntry(23452, ResourceStrings.Resolve(27811)));
			if (includeFirstGroup)
			{
				list.Add(CreateEntry(23480, ResourceStrings.Resolve(27822)));
				list.Add(CreateEntry(23508, ResourceStrings.Resolve(27833)));
				list.Add(CreateEntry(23536, ResourceStrings.Resolve(27844)));
				list.Add(CreateEntry(23564, ResourceStrings.Resolve(27857)));
				list.Add(CreateEntry(23592, ResourceStrings.Resolve(27870)));
				list.Add(CreateEntry(23620, ResourceStrings.Resolve(27911)));
				list.Add(CreateEntry(23648, ResourceStrings.Resolve(27950)));
				list.Add(CreateEntry(23676, ResourceStrings.Resolve(27965)));
			}
			if (includeSecondGroup)
			{
				list.Add(CreateEntry(23704, ResourceStrings.Resolve(27980)));
				list.Add(CreateEntry(23732, ResourceStrings.Resolve(28015)));
				list.Add(CreateEntry(23760, ResourceStrings.Resolve(28030)));
				list.Add(CreateEntry(23788, ResourceStrings.Resolve(28083)));
				list.Add(CreateEntry(23816, ResourceStrings.Resolve(28098)));
				list.Add(CreateEntry(23844, ResourceStrings.Resolve(28113)));
				list.Add(CreateEntry(23872, ResourceStrings.Resolve(28128)));
				list.Add(CreateEntry(23900, ResourceStrings.Resolve(28143)));
			}
			if (includeThirdGroup)
			{
				list.Add(CreateEntry(23928, ResourceStrings.Resolve(28158)));
			}
			list.Add(CreateEntry(23956, ResourceStrings.Resolve(28173)));
			if (includeFirstGroup)
			{
				list.Add(CreateEntry(23984, ResourceStrings.Resolve(28178)));
				list.Add(CreateEntry(24012, ResourceStrings.Resolve(28183)));
			}
			if (includeSecondGroup)
			{
				list.Add(CreateEntry(24040, ResourceStrings.Resolve(28188)));
				list.Add(CreateEntry(24068, ResourceStrings.Resolve(28193)));
			}
			if (includeThirdGroup)
			{
				list.Add(CreateEntry(24096, ResourceStrings.Resolve(28198)));
				list.Add(CreateEntry(24124, ResourceStrings.Resolve(28203)));
			}

			list.Add(CreateAutomaticEntry(24152, ResourceStrings.Resolve(28208)));
			list.Add(CreateEntry(24184, ResourceStrings.Resolve(28225)));
			list.Add(CreateEntry(24212, ResourceStrings.Resolve(28286)));
			list.Add(CreateEntry(24240, ResourceStrings.Resolve(28345)));
			list.Add(CreateEntry(24268, ResourceStrings.Resolve(28386)));
			list.Add(CreateEntry(24296, ResourceStrings.Resolve(28427)));

			list.Add(CreateAutomaticEntry(24324, ResourceStrings.Resolve(28466)));
			list.Add(CreateEntry(24356, ResourceStrings.Resolve(28481)));
			list.Add(CreateEntry(24384, ResourceStrings.Resolve(28510)));
			list.Add(CreateEntry(24412, ResourceStrings.Resolve(28553)));

			list.Add(CreateAutomaticEntry(24440, ResourceStrings.Resolve(28592)));
			list.Add(CreateEntry(24472, ResourceStrings.Resolve(28609)));
			list.Add(CreateEntry(24500, ResourceStrings.Resolve(28656)));
			list.Add(CreateEntry(24528, ResourceStrings.Resolve(28707)));

			list.Add(CreateAutomaticEntry(24556, ResourceStrings.Resolve(28752)));
			list.Add(CreateEntry(24588, ResourceStrings.Resolve(28771)));
			list.Add(CreateEntry(24616, ResourceStrings.Resolve(28830)));
			list.Add(CreateEntry(24644, ResourceStrings.Resolve(28871)));

			list.Add(CreateAutomaticEntry(24672, ResourceStrings.Resolve(28914)));
			// Reuses the resolved text of the entry added at 268, so two entries share a label.
			list.Add(CreateEntry(24704, ResourceStrings.Resolve(28771)));

			list.Add(CreateAutomaticEntry(24732, ResourceStrings.Resolve(28933)));
			if (includeFirstGroup)
			{
				list.Add(CreateEntry(24764, ResourceStrings.Resolve(28948)));
			}
			list.Add(CreateEntry(24792, ResourceStrings.Resolve(28987)));

			list.Add(CreateAutomaticEntry(24820, ResourceStrings.Resolve(29034)));
			list.Add(CreateEntry(24852, ResourceStrings.Resolve(29067)));
			list.Add(CreateEntry(24880, ResourceStrings.Resolve(29090)));
			list.Add(CreateEntry(24908, ResourceStrings.Resolve(29147)));
			list.Add(CreateEntry(24936, ResourceStrings.Resolve(29188)));

			list.Add(CreateAutomaticEntry(24964, ResourceStrings.Resolve(29231)));
			list.Add(CreateEntry(24996, ResourceStrings.Resolve(29254)));
			list.Add(CreateEntry(25024, ResourceStrings.Resolve(29317)));
			list.Add(CreateEntry(25052, ResourceStrings.Resolve(29382)));
			list.Add(CreateEntry(25080, ResourceStrings.Resolve(29435)));
			list.Add(CreateEntry(25108, ResourceStrings.Resolve(29486)));
			if (includeFirstGroup)
			{
				list.Add(CreateAutomaticEntry(25136, ResourceStrings.Resolve(29557)));
				list.Add(CreateEntry(25168, ResourceStrings.Resolve(29574)));
			}
			if (includeSecondGroup)
			{
				list.Add(CreateEntry(25196, ResourceStrings.Resolve(29617)));
				list.Add(CreateEntry(25224, ResourceStrings.Resolve(29660)));
			}
			return list;
		}

		/// <summary>
		/// Returns at most one entry, built only when both values from SingletonHolder94 and Cinder
		/// exceed their table thresholds; otherwise the list is empty.
		/// </summary>
		public static List<Measurement> BuildOptionalSet()
		{
			List<Measurement> list = new List<Measurement>();
			double width = SingletonHolder94.GetValue();
			double height = Cinder.GetValue();
			if (width > ValueTable.GetDouble(25252))
			{
				if (height > ValueTable.GetDouble(25260))
				{
					Measurement measurement = new Measurement(width, height, (Phase)ValueTable.Get(25268), ValueTable.Get(25272), ValueTable.Get(25276) != 0, ResourceStrings.Resolve(29703));
					list.Add(measurement);
				}
			}
			return list;
		}

		public static List<Measurement> BuildAllSets()
		{
			List<Measurement> list = new List<Measurement>();
			list.AddRange(BuildStandardSet());
			list.Add(CreateAutomaticEntry(25280, ResourceStrings.Resolve(29766)));
			list.AddRange(BuildOptionalSet());
			// Built with a null display string. When the flag read next is nonzero, DisplayText
			// returns its fixed resolved text.
			Measurement emptyEntry = CreateEntry(25312, null);
			emptyEntry.IsEmpty = ValueTable.Get(25340) != 0;
			list.Add(emptyEntry);
			return list;
		}

		/// <summary>
		/// Returns a value chosen by comparing the current platform with table entries; platforms
		/// that match none of them get the last value.
		/// </summary>
		public static int GetDigitCount()
		{
			PlatformKind platform = PlatformInfo.GetCurrent();
			if ((int)platform == ValueTable.Get(25344) || (int)platform == ValueTable.Get(25348))
			{
				return ValueTable.Get(25352);
			}
			if ((int)platform == ValueTable.Get(25356))
			{
				return ValueTable.Get(25360);
			}
			return ValueTable.Get(25364);
		}

		/// <summary>
		/// Checks three platform cases in order, so a platform that equals an earlier table value
		/// never reaches the later checks.
		/// </summary>
		public static int GetColumnCount()
		{
			PlatformKind platform = PlatformInfo.GetCurrent();
			if ((int)platform == ValueTable.Get(25368) || (int)platform == ValueTable.Get(25372))
			{
				return ValueTable.Get(25376);
			}
			if ((int)platform == ValueTable.Get(25380))
			{
				return ValueTable.Get(25384);
			}
			if ((int)platform == ValueTable.Get(25388))
			{
				return ValueTable.Get(25392);
			}
			return ValueTable.Get(25396);
		}

		/// <summary>
		/// On the listed platforms, uses the same label resource as one second-group entry of
		/// BuildStandardSet.
		/// </summary>
		public static Measurement CreateDefault()
		{
			PlatformKind platform = PlatformInfo.GetCurrent();
			if ((int)platform == ValueTable.Get(25400) || ((int)platform == ValueTable.Get(25404) || (int)platform == ValueTable.Get(25408)))
			{
				return CreateEntry(25412, ResourceStrings.Resolve(28113));
			}
			return CreateEntry(25440, ResourceStrings.Resolve(29793));
		}

		public Dictionary<object, object> ToDictionary(bool use_object_type)
		{
			Dictionary<object, object> dictionary = new Dictionary<object, object>();
			dictionary = FillDictionary(dictionary, use_object_type);
			return dictionary;
		}

		/// <summary>
		/// Writes the unit as an int and omits the display-string key when it is null. The cached
		/// scaled values are not written, so a reader recomputes them from the base fields.
		/// </summary>
		public virtual Dictionary<object, object> FillDictionary(Dictionary<object, object> json_param, bool use_object_type)
		{
			json_param[ResourceStrings.Resolve(29804)] = this.BaseLength;
			json_param[ResourceStrings.Resolve(29813)] = this.BaseWidth;
			json_param[ResourceStrings.Resolve(29822)] = (int)this.Unit;
			json_param[ResourceStrings.Resolve(29831)] = this.Multiplier;
			json_param[ResourceStrings.Resolve(29840)] = this.IsVisible;
			if (this.displayStr != null)
			{
				json_param[ResourceStrings.Resolve(29849)] = this.displayStr;
			}
			json_param[ResourceStrings.Resolve(29860)] = this.IsEmpty;
			json_param[ResourceStrings.Resolve(29871)] = this.IsAutomatic;
			return json_param;
		}

		/// <summary>
		/// A missing key leaves its field unchanged, except the display string, which becomes null;
		/// this matches FillDictionary omitting it when null. The bool and string casts throw if
		/// the stored value has another type.
		/// </summary>
		public virtual void LoadFromDictionary(Dictionary<object, object> json_param)
		{
			if (json_param.ContainsKey(ResourceStrings.Resolve(29804)))
			{
				this.BaseLength = SortOrder.ToDouble(json_param[ResourceStrings.Resolve(29804)]);
			}
			if (json_param.ContainsKey(ResourceStrings.Resolve(29813)))
			{
				this.BaseWidth = SortOrder.ToDouble(json_param[ResourceStrings.Resolve(29813)]);
			}
			if (json_param.ContainsKey(ResourceStrings.Resolve(29822)))
			{
				// Converted rather than unboxed, so both the boxed long that a JSON parser produces
				// and the boxed int that FillDictionary writes are read.
				this.Unit = (Phase)Convert.ToInt32(json_param[ResourceStrings.Resolve(29822)]);
			}
			if (json_param.ContainsKey(ResourceStrings.Resolve(29831)))
			{
				// Convert.ToInt32 accepts any numeric box and rounds a double to the nearest
				// integer, with halves going to the even value.
				this.Multiplier = Convert.ToInt32(json_param[ResourceStrings.Resolve(29831)]);
			}
			if (json_param.ContainsKey(ResourceStrings.Resolve(29840)))
			{
				this.IsVisible = (bool)json_param[ResourceStrings.Resolve(29840)];
			}
			if (json_param.ContainsKey(ResourceStrings.Resolve(29849)))
			{
				this.displayStr = (string)json_param[ResourceStrings.Resolve(29849)];
			}
			else
			{
				this.displayStr = null;
			}
			if (json_param.ContainsKey(ResourceStrings.Resolve(29860)))
			{
				this.IsEmpty = (bool)json_param[ResourceStrings.Resolve(29860)];
			}
			if (json_param.ContainsKey(ResourceStrings.Resolve(29871)))
			{
				this.IsAutomatic = (bool)json_param[ResourceStrings.Resolve(29871)];
			}
		}
	}
}
