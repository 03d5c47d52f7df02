/*
 * Declares an empty Missions class, a singleton comparer that sorts raycast hits nearest first,
 * and a serializable wrapper holding a License array.
 */
using System;
using System.Collections.Generic;
using Dead;

public class Missions
{
}

namespace Dead
{
	public class RaycastDepthSorter : IComparer<UnityEngine.RaycastHit>
	{
		private RaycastDepthSorter()
		{
			
		}
		
		public static RaycastDepthSorter Instance = new RaycastDepthSorter ();

		public int Compare (UnityEngine.RaycastHit x, UnityEngine.RaycastHit y)
		{
			if (x.distance == y.distance)
			{
				return 0;
			}
			
			// Equal distances compare as 0; otherwise the nearer hit sorts first.
			return x.distance < y.distance ? -1 : 1;
		}
	}

	[Serializable]
	public class NestedLicenseList
	{
		public License[] items;
	}
}
