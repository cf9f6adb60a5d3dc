/*
 * Hit-kind bit flags that can be combined; Melee|Projectile gives 3.
 */
namespace ModSystem.Logic{
[System.FlagsAttribute]
public enum WeaponHitEventType{
Melee = 1, Projectile = 2}}
