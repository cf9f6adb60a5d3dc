/*
 * Trigger kinds with explicit values, running from Start (32) to RoundEnd (144).
 */
namespace ModSystem.Logic{
public enum ModTriggerType{
None = 0, Start = 32, Enable = 40, Update = 48, Hit = 64, 
						WeaponHit = 80, Timer = 96, BoardSpace = 112, RoundStart = 128, RoundEnd = 144}}
