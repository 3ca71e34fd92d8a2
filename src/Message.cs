/*
 * Holds a message's ID, sender, title, text, type, loop count, quantity and modified time. It is
 * built either from explicit values or from a BMessage, whose integer type is cast and whose date
 * text is parsed.
 */
using System;

public class Message {

	#region API

	public string		MessageID { get; private set; }
	public string		SenderID { get; private set; }
	public string		Title { get; private set; }
	public string		Text { get; private set; }
	public EMESSAGE_TYPE Type { get; private set; }
	public int			MessageLoop { get; private set; }
	public int			Quantity { get; private set; }
	public DateTime		Modified { get; private set; }

	#endregion API

	public Message(string id, string senderID, string title, string text, EMESSAGE_TYPE type, int messageLoop, int quantity, DateTime? modified = null) {
		MessageID = id;
		SenderID = senderID;
		Title = title;
		Text = text;
		Type = type;
		MessageLoop = messageLoop;
		Quantity = quantity;
		// Without a modified time, the message is stamped with the current local time.
		Modified = modified.HasValue ? modified.Value : DateTime.Now;
	}

	public Message(BMessage message) {
		MessageID = message.messageID;
		SenderID = message.senderID;
		Title = message.title;
		Text = message.message;
		Type = (EMESSAGE_TYPE)message.messageType;
		MessageLoop = message.messageLoop;
		Quantity = message.quantity;
		// DateTime.Parse uses the current culture and throws if modifiedDate is null or is not a
		// recognisable date.
		Modified = DateTime.Parse(message.modifiedDate);
	}
}
