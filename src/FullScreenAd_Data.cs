/*
 * Holds one full-screen ad entry: texture URL, link URL, package name and the isGameRoll and
 * isInstalled flags. ToString formats all five fields for logging.
 */
using UnityEngine;

[System.Serializable]
public class FullScreenAd_Data
{
	public bool isGameRoll = false;
	public bool isInstalled = false;
	public string packageName = string.Empty;
	public string adTextureURL = string.Empty;
	public string linkURL = string.Empty;

	/// <summary>
	/// The parameter order differs from the field order: isInstalled comes last.
	/// </summary>
	public FullScreenAd_Data(bool _isGameRoll, string _packageName, string _adTextureURL, string _linkURL, bool _isInstalled)
	{
		isGameRoll = _isGameRoll;
		packageName = _packageName;
		adTextureURL = _adTextureURL;
		linkURL = _linkURL;
		isInstalled = _isInstalled;
	}

	public override string ToString()
	{
		return string.Format("isGameRoll: {0}, packageName: {1}, adTextureURL: {2}, linkURL: {3}, isInstalled: {4}", isGameRoll, packageName, adTextureURL, linkURL, isInstalled);
	}
}
