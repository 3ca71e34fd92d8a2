using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Box from the inbox menu controller.
/// </summary>
public class InboxFriendFace : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// The days a player has to wait to open a new box. 
	/// </summary>
	private const int BOX_COOLDOWN_DAYS = 1;

	private const string CHECKBOX_TICKED = "icon_tickbox_ticked";

	private const string CHECKBOX_UNTICKED = "icon_tickbox_unticked";

	private const string SEND_MESSAGE_TITLE = "Send";

	private const string OPEN_MESSAGE_TITLE = "Open";

	#endregion

	#region Editor variables

	/// <summary>
	/// The face sprite.
	/// </summary>
	public tk2dSprite face;

	/// <summary>
	/// The container of the boxes.
	/// </summary>
	public Transform boxContainer;
	
	/// <summary>
	/// The checkbox sprite.
	/// </summary>
	public tk2dSprite checkBox;
	
	#endregion

	#region Privates

	/// <summary>
	/// The face profile.
	/// </summary>
	private Profile _profile;

	/// <summary>
	/// The boxes in the face.
	/// </summary>
	private List<InboxFaceBox> _boxes = new List<InboxFaceBox>();

	/// <summary>
	/// The last message we received from this face.
	/// </summary>
	private Message _lastMessage;

	/// <summary>
	/// If this face was clicked, used for blocking multiple send.
	/// </summary>
	private bool _clicked;

	#endregion

	#region Helpers

	private readonly int[] KEY_PRIZES = 
	{ 
		1, 
		1, 
		1, 
		2, 
		3 
	};

	#endregion

	#region Properties

	/// <summary>
	/// If this face has a ready box.
	/// </summary>
	/// <value><c>true</c> if it can tick; otherwise, <c>false</c>.</value>
	public bool CanTick { get; private set; }

	/// <summary>
	/// If this face is ticked for sending.
	/// </summary>
	/// <value><c>true</c> if this instance is checked; otherwise, <c>false</c>.</value>
	public bool IsChecked { get; private set; }

	/// <summary>
	/// The amount of keys possible to receive when opening boxes from this face.
	/// </summary>
	/// <value>The keys.</value>
	public int Keys { get; private set; }

	#endregion

	#region Public

	/// <summary>
	/// Sets the user.
	/// </summary>
	/// <param name="newProfile">New profile.</param>
	public void SetUser(Profile newProfile)
	{
		_profile = newProfile;
		_profile.PictureIntoTexture(face);
	}

	/// <summary>
	/// Sets the boxes to this face.
	/// </summary>
	/// <param name="message">Message.</param>
	public void SetBoxes(Message message)
	{
		ResetBoxes();
		CanTick = false;

		var currentBoxIndex = message.MessageLoop % _boxes.Count;
		for (var i = 0; i < _boxes.Count; i++)
		{
			if (i == currentBoxIndex)
			{
				if (DateTime.Now > message.Modified.AddDays(BOX_COOLDOWN_DAYS))
				{
					_boxes[i].State = EBOX_STATE.READY;
					CanTick = true;
				}
				else
				{
					_boxes[i].ReadyTime = message.Modified.AddDays(BOX_COOLDOWN_DAYS);
					_boxes[i].State = EBOX_STATE.LOADING;
				}
			}
			else if (i < currentBoxIndex)
				_boxes[i].State = EBOX_STATE.SENT;
			else
				_boxes[i].State = EBOX_STATE.LOCKED;
		}

		for (var i = 0; i < message.MessageLoop; i++)
		{
			Keys += i < KEY_PRIZES.Length ? KEY_PRIZES[i] : KEY_PRIZES[_boxes.Count - 1];
		}

		_lastMessage = message;
	}

	/// <summary>
	/// Tick/Untick Change.
	/// </summary>
	private void TickCheckbox()
	{
		TickCheckbox(null);
	}
	
	/// <summary>
	/// Tick/Untick Change.
	/// </summary>
	public void TickCheckbox(bool? value = null)
	{
		IsChecked = value ?? !IsChecked;
		checkBox.SetSprite(IsChecked ? CHECKBOX_TICKED : CHECKBOX_UNTICKED); 
	}

	/// <summary>
	/// Resets the boxes to their first state.
	/// </summary>
	public void ResetBoxes()
	{
		Keys = 0;
		CanTick = true;

		if (_boxes.Count == 0)
		{
			var childCount = boxContainer.childCount;
			for (var i = 0; i < childCount; i++)
			{
				var faceBox = boxContainer.GetChild(i).GetComponent<InboxFaceBox>();
				faceBox.Prize = KEY_PRIZES[i];
				_boxes.Add(faceBox);
			}
		}

		_boxes[0].State = EBOX_STATE.READY;
		for (var i = 1; i < _boxes.Count; i++)
		{
			_boxes[i].State = EBOX_STATE.LOCKED;
		}
	}

	/// <summary>
	/// Send or Open a box instance accordingly.
	/// </summary>
	public void SendBox()
	{
		if(_profile == null || _clicked)
			return;
		_clicked = true;

		ServerManager.Instance.CreateMessage(_profile.ID, OPEN_MESSAGE_TITLE, OPEN_MESSAGE_TITLE, EMESSAGE_TYPE.OPEN_BOX, 1, -1, IntermediateMessageCallback, false);
	}

	/// <summary>
	/// Callback from the OpenBox message. Used to control the flow of 
	/// boxes.
	/// </summary>
	/// <param name="messages">Messages.</param>
	/// <param name="response">Response.</param>
	private void IntermediateMessageCallback(List<BMessage> messages, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("CreateMessage error: " + response.errorcode + " -- " + response.errormessage);
			_clicked = false;
			return;
		}

		if (_lastMessage != null)
		{
			// Opening another box
			ServerManager.Instance.CreateMessage(_profile.ID, _lastMessage.Title, _lastMessage.Text, _lastMessage.Type, _lastMessage.MessageLoop + 1, _lastMessage.Quantity, CreateMessageCallback, true);
		}
		else
		{
			// First time creating a message
			ServerManager.Instance.CreateMessage(_profile.ID, SEND_MESSAGE_TITLE, SEND_MESSAGE_TITLE, EMESSAGE_TYPE.GIVE_BOX, 1, 1, CreateMessageCallback, true);
		}
	}

	/// <summary>
	/// Callback function that updates it's container, after the message sent. 
	/// </summary>
	/// <param name="messages">Messages.</param>
	/// <param name="response">Response.</param>
	private void CreateMessageCallback(List<BMessage> messages, BResponse response)
	{
		_clicked = false;
		if (!response.success)
		{
			Debug.Log("CreateMessage error: " + response.errorcode + " -- " + response.errormessage);
			return;
		}

	    var messageList = new List<Message>();
		for (var i = 0; i < messages.Count; i++)
		{
			messageList.Add(new Message(messages[i]));
		}
		ServerManager.Instance.UpdateMessages(messageList);
	}

	#endregion
}
