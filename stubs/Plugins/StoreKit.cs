// Stand-in for the Prime31 StoreKit plugin's product record (not the maker's code); the game also uses it for Android products.
using System.Collections.Generic;

public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string formattedPrice;

	public static StoreKitProduct productFromDictionary(Dictionary<string, object> dict)
	{
		return new StoreKitProduct
		{
			productIdentifier = Value(dict, "productIdentifier"),
			title = Value(dict, "localizedTitle"),
			formattedPrice = Value(dict, "formattedPrice")
		};
	}

	static string Value(Dictionary<string, object> dict, string key)
	{
		object value;
		return dict.TryGetValue(key, out value) && value != null ? value.ToString() : null;
	}

}
