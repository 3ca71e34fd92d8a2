/*
 * A message between players (gift boxes). messageID and modifiedDate are given by the server; self
 * tells that the sender asks for a message to itself, so the reply lists the receiver's messages.
 */
using System.Collections;

public class BMessage : BDictionary {

	public BMessage() {

	}

	public BMessage(IDictionary data) : base(data) {

	}

	public string messageID {
		get { return GetString("messageID"); }
	}

	public string senderID {
		get { return GetString("senderID"); }
		set { SetProperty("senderID", value); }
	}

	public string receiverID {
		get { return GetString("receiverID"); }
		set { SetProperty("receiverID", value); }
	}

	public string title {
		get { return GetString("title"); }
		set { SetProperty("title", value); }
	}

	public string message {
		get { return GetString("message"); }
		set { SetProperty("message", value); }
	}

	public EMESSAGE_TYPE messageType {
		get { return Get<EMESSAGE_TYPE>("messageType"); }
		set { SetProperty("messageType", value); }
	}

	public int messageLoop {
		get { return GetInt("messageLoop"); }
		set { SetProperty("messageLoop", value); }
	}

	public int quantity {
		get { return GetInt("quantity"); }
		set { SetProperty("quantity", value); }
	}

	public bool self {
		get { return Get<bool>("self"); }
		set { SetProperty("self", value); }
	}

	public string version {
		get { return GetString("version"); }
		set { SetProperty("version", value); }
	}

	public string modifiedDate {
		get { return GetString("modifiedDate"); }
	}
}
