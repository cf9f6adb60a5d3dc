/// <summary>
/// Serializable text kinds, numbered in declaration order from Static (0) to GiveGoblet (12).
/// </summary>
[System.Serializable]
public enum WorldTextType{
Static, DiceRoll, Damage, Heal, GiveGold, 
						BarnBrawlKill, StepsRemaining, SwiftShootersExcellent, SwiftShootersGood, SwiftShootersBad, 
						SwiftShootersMiss, SwiftShootersBomb, GiveGoblet}
