/*
 * Weapon types, numbered from None (0) to Rifle (5).
 */
namespace MalbersAnimations{
public enum WeaponType{
None, Melee, Bow, Spear, Pistol, 
						Rifle}}
