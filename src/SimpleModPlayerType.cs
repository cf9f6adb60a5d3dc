/// <summary>
/// Player types, numbered from ThirdPerson (0) to TwinStick (2).
/// </summary>
public enum SimpleModPlayerType{
ThirdPerson, TopDown, TwinStick}
