/*
 * Frame options; NON, DEFAUT and OUI alias OMETTRE, ADLIB and FIN.
 */
namespace Dorvevex.ContentParsing
{
	public static partial class Legacy
	{
		public enum WdFramesOption { OMETTRE = -1, ADLIB = 0, FIN = 1, NON = OMETTRE, DEFAUT = ADLIB, OUI = FIN }
	}
}
