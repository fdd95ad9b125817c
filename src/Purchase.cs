/// <summary>
/// Holds one package from the purchase configuration, packageToAdd.
/// </summary>
public class Purchase {

	public Configuration.Purchase.Package packageToAdd;

}
