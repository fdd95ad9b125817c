/// <summary>
/// What a package view of the shop shows: the package id, its price text and whether it is owned.
/// </summary>
public class IAPPackageData {
	public string id;
	public string price;
	public bool purchased;
}
