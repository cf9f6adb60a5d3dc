/*
 * Action kinds with explicit values, mostly 32 apart, running from Wait (32) to RemoveTrophy
 * (1376). There are gaps, for example from MoveSpace (864) to ShowMessage (1024). An integer cast
 * to this enum is matched by its number, so renumbering any member changes which integer maps to
 * it.
 */
namespace ModSystem.Logic{
public enum ModActionType{
None = 0, Wait = 32, Kill = 64, ChangeHealth = 96, ChangeScore = 128, 
						SpawnEffect = 160, Scale = 256, SetColor = 288, SetActive = 320, PlayTweenAnimation = 352, 
						Position = 384, Rotation = 416, SetGravity = 448, SetPlacement = 480, ModifyPlayer = 512, 
						PlaySound = 544, SpawnPrefab = 576, HealPlayer = 608, DamagePlayer = 640, GiveKeys = 672, 
						DropKeys = 704, GiveTrophy = 736, GiveItem = 768, SpawnKeys = 800, ChangeVelocity = 832, 
						MoveSpace = 864, ShowMessage = 1024, GiveMinigameItem = 1056, StunPlayer = 1088, DropMinigameItem = 1120, 
						MatchTransform = 1184, SetPlayerVisual = 1248, SetConnectionActive = 1280, SetBoardSpaceActive = 1312, BoardPopup = 1344, 
						RemoveTrophy = 1376}}
