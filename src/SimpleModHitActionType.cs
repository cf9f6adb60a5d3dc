/// <summary>
/// Hit actions numbered 0 through 10 in order, with FireCustomEvent set apart at an explicit 1024.
/// </summary>
public enum SimpleModHitActionType{
Stun = 0, 
									Knockdown = 1, 
									Kill = 2, 
									Destroy = 3, 
									AddScore = 4, 
									RemoveScore = 5, 
									WinGame = 6, 
									ChangeHealth = 7, 
									GiveGun = 8, 
									DestroyRoot = 9, 
									DestroyParent = 10, 
									FireCustomEvent = 1024}
