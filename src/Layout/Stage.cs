/*
 * Public four-step stage numbered from one, so default(Stage) matches no member.
 */
namespace Layout
{
	public enum Stage
	{
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
		Level4 = 4,
	}
}
