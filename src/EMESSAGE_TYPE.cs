/// <summary>
/// Kinds of friend messages kept on the server (BMessage.messageType).
/// </summary>
public enum EMESSAGE_TYPE
{
    OPEN_BOX,
    GIVE_BOX
}
