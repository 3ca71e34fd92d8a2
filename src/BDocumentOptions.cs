/// <summary>
/// Keeps a collection name and a nested filter dictionary as keyed entries in the inherited
/// dictionary storage.
/// </summary>
public class BDocumentOptions : BDictionary {
    
	public BDocumentOptions() {

	}

	public string collectionname { 
		get { return GetString("collectionname"); }
		set { SetProperty("collectionname", value); }
	}

	/// <summary>
	/// Reads and writes the same "filter" key, so assigning replaces the whole nested dictionary.
	/// </summary>
	public BDictionary filter {
		get { return GetDictionary("filter"); }
		set { SetProperty("filter", value); }
	}
}
