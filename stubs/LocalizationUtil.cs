// Stand-in for the host program's SDK (Mirilix.Utilities): one language, so keywords map to themselves.
namespace Mirilix.Utilities
{
	public static class LocalizationUtil
	{
		public static string GetLocalizedKeyword(string pKeyword)
		{
			return pKeyword;
		}

		public static string GetUnlocalizedKeyword(string pKeyword)
		{
			return pKeyword;
		}

		public static string GetDescriptorWithTabLabel(string pDescriptor)
		{
			return pDescriptor + ":";
		}
	}
}
