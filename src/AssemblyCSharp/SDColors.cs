/*
 * Shared fully opaque Color32 values (each with alpha 255), kept as static fields on a class that
 * cannot be instantiated.
 */
using UnityEngine;
namespace AssemblyCSharp
{
	public static class SDColors
	{
		public static Color32 COLOR_WHITE = new Color32 (255, 255, 255, 255);

		public static Color32 COLOR_YELLOR = new Color32 (255, 255, 0, 255);

		public static Color32 COLOR_GREEN = new Color32 (0, 47, 2, 255);

		public static Color32 COLOR_BLACK = new Color32 (0, 0, 0, 255);

		public static Color32 COLOR_GOLD = new Color32 (105, 64, 0, 255);

	}
}
