/// <summary>
/// Stat challenge kinds numbered 0 through 6, with Random as the last value.
/// </summary>
public enum StatChallengeType{
MinigamesWon, MinigamesLost, DamageDealt, DamageReceived, KeysGained, KeysLost, Random}
