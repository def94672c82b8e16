/*
 * Two-value internal state; Off is implicitly zero, so it is the default.
 */
namespace Layout
{
	enum BinaryState
	{
		Off,
		On,
	}
}
