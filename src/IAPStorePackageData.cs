/// <summary>
/// A package as the store knows it: the game's package id and the store's product id.
/// </summary>
public class IAPStorePackageData {
	public string id;
	public string storeId;
}
