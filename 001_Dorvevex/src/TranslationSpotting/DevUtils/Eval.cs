using System;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    public class Eval
    {
		//when the type is located in another loaded assembly rather than in the current one,
		//this method allows us to do a little more digging.
		public static System.Type GetTypePossiblyFromOtherAssembly(string typeName)
		{
			System.Type type = System.Type.GetType(typeName);
			if (type == null)
			{
				// Assemblies are searched in the order returned and the first match wins; null is
				// returned when none has the type.
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = assembly.GetType(typeName);
					if (type != null)
					{
    					break;
					}
				}
			}
			return type;
		}
    }
}
