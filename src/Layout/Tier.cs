/*
 * Internal three-level tier numbered from one; its zero default names no member.
 */
namespace Layout
{
	enum Tier
	{
		First = 1,
		Second = 2,
		Third = 3,
	}
}
