/*
 * Serializable record naming a content bundle, whether it preloads, and its load order.
 */
using System;

namespace DLC
{
  [Serializable]
	public class BundleInfo
	{
		public string bundleName;
		public bool preload;
		public int loadOrder = int.MaxValue;
public BundleInfo() {}
	}
}
