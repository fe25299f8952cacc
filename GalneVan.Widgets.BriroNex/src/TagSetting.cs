/*
 * Holds one assembly-wide flag, UseTag, which the static constructor sets to true before first
 * use.
 */
namespace GalneVan.Widgets.BriroNex
{
	internal static class TagSetting
	{
		public static bool UseTag;

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static TagSetting()
		{
			TagSetting.UseTag = true;
		}
	}
}
