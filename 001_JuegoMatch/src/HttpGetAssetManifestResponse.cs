/*
 * Data shape holding an asset bundle config, a url, and a list of resources, each with a name, md5
 * value and size.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;
using Torravan;

public class HttpGetAssetManifestResponse : BaseDto
{
	public AssetBundleConfig config { get; set; }
	public string url { get; set; }
	public List<Resources> resources { get; set; }

	public class Resources
	{
		public string name { get; set; }
		public string md5 { get; set; }
		public int size { get; set; }
	}
}
