// Stand-in for the Unity engine (UnityEngine): LayerMask, a bit per layer. Only Unity's built-in layers have names;
// the project's own layer names are not known here (NameToLayer answers -1 for them).
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] builtInNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };

		private int m_Mask;

		public int value
		{
			get { return m_Mask; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < builtInNames.Length; i++)
			{
				if (builtInNames[i].Length > 0 && builtInNames[i] == layerName)
					return i;
			}
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer >= 0 && layer < builtInNames.Length)
				return builtInNames[layer];
			return "";
		}
	}
}
