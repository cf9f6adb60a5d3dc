/*
 * Checks a minigame mod's definition, round settings and scene spawn points, and adds issues to a
 * shared result. OnValidateMod stores the mod and result in fields that the three checks read. The
 * spawn check splits ModPlayerSpawn objects into initial-spawn and respawn lists; a spawn can be
 * in both. It then tests each of eight player indices and player counts with ModPlayerSpawn's
 * filter and respawn helpers. When the map has no spawns, the offered fix places eight spawns in a
 * 4-by-2 grid, each allowed for a single player.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModMinigameValidator : ModValidationCallbackReceiver
{
	private MinigameMod m_minigame;
	private ModValidationResult m_result;

	public void OnValidateMod(PummelMod mod, ModValidationResult result)
	{
		// Every validator receives every mod, so non-minigame mods are ignored here.
		if(mod == null || mod.ModType != PummelModType.Minigame)
		{
			return;
		}

		m_minigame = (MinigameMod)mod;
		m_result = result;

		ValidateMinigameDefinition();
		ValidateMinigameSettings();
		ValidateSpawnPoints();
	}

	private void ValidateMinigameDefinition()
	{
		var def = m_minigame.GetMinigameDefinition();
		if(string.IsNullOrEmpty(def.description))
		{
			m_result.AddWarning("Empty minigame description.", "The minigame description has not been set. You should add a short description explaining what players must do to play the minigame. This can be added through the \uF013 Minigame Settings under 'Minigame Details > Description'");
		}

		if(m_minigame.GetMinigameDefinition().screenshotTexture == null)
		{
			m_result.AddWarning("Missing minigame preview image.", "You should set a minigame preview image. This image is displayed when the minigame is loading and in the ruleset menu. It can be set through the \uF013 Minigame Settings under 'Minigame Details > Preview Image'");
		}
	}

	private void ValidateMinigameSettings()
	{
		var settings = m_minigame.MinigameSettings.SimpleMinigameSettings;

		// Zero or a negative round count is an error. The empty description makes the issue reuse
		// the title as its description.
		if(settings.NumberOfRounds <= 0)
		{
			m_result.AddError("Number of rounds must be greater than zero","");
		}

		// With respawns on, players are never eliminated, so a RemainingPlayersAlive end condition
		// cannot be met.
		if(settings.EndConditions == SimpleMinigameEndCondition.RemainingPlayersAlive &&
			m_minigame.MinigameSettings.SimpleModPlayerSettings.respawnEnabled)
		{
			m_result.AddWarning("Respawns are enabled with Last Man Standing end condition.", 
				"The end condition for this minigame will never be reached. The minigame will keep playing forever.");
		}
	}

	private void ValidateSpawnPoints()
	{
		var spawns = GameObject.FindObjectsOfType<ModPlayerSpawn>();
		if(spawns == null || spawns.Length == 0)
		{
			// Returns early because every later check depends on spawns existing. The fix creates
			// the full set of eight.
			m_result.AddError("There are no player spawns in your map.", "Every minigame map is required to have at least enough player spawns to support 8 players.", "", new System.Action(CreateAllSpawnPoints));
			return;
		}

		List<ModPlayerSpawn> initialSpawns = new List<ModPlayerSpawn>();
		List<ModPlayerSpawn> respawns = new List<ModPlayerSpawn>();

		foreach(var spawn in spawns)
		{
			if(spawn.HasSpawnUsage(ModSpawnUsageType.InitialSpawn))
			{
				initialSpawns.Add(spawn);
			}
			if(spawn.HasSpawnUsage(ModSpawnUsageType.Respawn))
			{
				respawns.Add(spawn);
			}
		}

		// check all spawn points have ground
		foreach(var spawn in initialSpawns)
		{
			// The ray starts 0.25 above the spawn and points straight down with no distance or
			// layer limit. The first spawn that misses adds a single warning and stops the loop.
			if(!Physics.Raycast(spawn.transform.position + Vector3.up * 0.25f, Vector3.down))
			{
				m_result.AddWarning("Not all spawn points have solid ground.", "Not all spawn points have solid ground underneath them. This may result in players falling indefinitely.");
				break;
			}
		}

		if(m_minigame.MinigameSettings.SimpleModPlayerSettings.respawnEnabled)
		{
			Vector3 testPosition1 = Vector3.zero;
			Quaternion testRotation1 = Quaternion.identity;
			// Player index 0 is probed first; None there is taken to mean there are no
			// respawn points at all.
			bool success1 = ModPlayerSpawn.DetermineRespawnPoint(ref testPosition1, ref testRotation1, 0, respawns, 0) != ModPlayerSpawn.DetermineRespawnPointResult.None;
			if(!success1)
			{
				m_result.AddError("Respawning is enabled but you have no respawn points", "Check the 'Spawn Usage Type' of your spawn points and ensure that at least one has 'Respawn' checked.");
			}
			else
			{
				// Each zero-based player index 0 to 7 is tested against the respawn list. A result
				// of None or NoneForPlayer adds one error naming the one-based player number.
				for(int i = 0; i < 8; ++i)
				{
					var result = ModPlayerSpawn.DetermineRespawnPoint(ref testPosition1, ref testRotation1, i, respawns, 0);
					if(result == ModPlayerSpawn.DetermineRespawnPointResult.None || result == ModPlayerSpawn.DetermineRespawnPointResult.NoneForPlayer)
					{
						m_result.AddError($"Respawning is enabled but you have no respawn points for player {i+1}", "Check the 'Spawn Usage Type' and 'Allowed Players Mask' of your spawn points.");
					}
				}
			}
		}

		// i is zero-based. For example, i = 0 checks a one-player game and player 1, and i = 7
		// checks an eight-player game and player 8.
		for(int i = 0; i < 8; ++i)
		{
			var availableSpawns = ModPlayerSpawn.FilterSpawnsForPlayerCount(i+1, initialSpawns);
			if(availableSpawns.Count <= 0)
			{
				m_result.AddError($"No spawn points available when there are {i+1} players in the game", "Check the 'Player Count Mask' settings on your spawn points under advanced.");

			}
			var spawns2 = ModPlayerSpawn.FilterSpawnPointsPlayerIndex(i, initialSpawns);
			if(spawns2.Count <= 0)
			{
				m_result.AddError($"No spawn points available for player {i+1}", "Check the 'Allowed Player Mask' settings on your spawn points under advanced.");
			}
		}

		int sharedSpawns = 0;
		int playerSpawns = 0;
		foreach(var spawn in initialSpawns)
		{
			if(spawn.SharedSpawn)
			{
				++sharedSpawns;
			}
			else
			{
				++playerSpawns;
			}
		}

		// Non-shared spawns must cover eight players unless at least one shared spawn exists. For
		// example, six player spawns and no shared spawn is an error, while six plus one shared
		// spawn passes here.
		if(playerSpawns < 8 && sharedSpawns == 0)
		{
			m_result.AddError("There are not enough spawn points for all players.", "Check the 'Shared Spawn' settings on your spawn points.");
		}
	}

	private void CreateAllSpawnPoints()
	{
		for(int i = 0; i < 2; ++i)
		{
			for(int k = 0; k < 4; ++k)
			{
				// x runs -3, -1, 1, 3 and z runs 0.5, 1.5. For example, i = 1, k = 2 gives (1, 0,
				// 1.5) as index 6.
				var position = new Vector3(-3.0f + k * 2.0f, 0.0f, 0.5f + i * 1.0f);
				var raycastDir = Vector3.down;
				RaycastHit hit;
				// The ray starts 10 units above the grid point and goes down 100 units, hitting
				// only WorldGround and ignoring triggers. On a hit, the spawn sits 0.1 above the
				// ground. With no hit, it stays at height 0.
				if(Physics.Raycast(position - (raycastDir * 10.0f), raycastDir, out hit, 100.0f, LayerMask.GetMask("WorldGround"), QueryTriggerInteraction.Ignore))
				{
					position = hit.point - raycastDir * 0.1f;
				}

				var rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
				CreateSpawnPoint($"PlayerSpawn_{i * 4 + k}", i*4+k, position, rotation);
			}
		}
	}

	private void CreateSpawnPoint(string name, int index, Vector3 position, Quaternion rotation)
	{
		GameObject spawnPoint = new GameObject(name);
		spawnPoint.AddComponent<ModTransform>();
		ModPlayerSpawn spawn = spawnPoint.AddComponent<ModPlayerSpawn>();
		// Each spawn allows one player by bit. For example, index 6 sets bit value 64.
		spawn.AllowedPlayers = (ModAllowPlayerMask)(1 << index);
		spawnPoint.transform.position = position;
		spawnPoint.transform.rotation = rotation;
		spawnPoint.transform.parent = EditorSystem.Instance.Root();
	}
}
