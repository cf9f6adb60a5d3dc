/*
 * Steers controller aim toward an opponent near the centre of the screen. FindAimAssistTarget
 * projects each opponent's collider bounds into viewport space and builds two rects from them: a
 * tight rect and a padded assist rect. It keeps the opponents whose assist rect holds the
 * crosshair, scores them with GetAimAssistScoreForTarget and stores the highest-scoring one in
 * m_aimAssistTarget. ApplyAimAssistToInput then blends the stick input toward the rotation that
 * faces that target, weighted by its score. Camera must be set before either call, and
 * FindAimAssistTarget must run first to refresh the stored target.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllerAimAssist
{
	Camera m_camera;
	/// <summary>
	/// Minimum world distance from the camera to an opponent's midpoint; any opponent nearer than
	/// this gets no assist.
	/// </summary>
	readonly float m_minimumAimAssistDistance = 5f;
	/// <summary>
	/// Largest share of the camera's viewport area that an assist rect may cover, so large
	/// on-screen targets are skipped; for example, a 0.1 by 0.3 rect covers 0.03 and is allowed.
	/// </summary>
	readonly float m_maximumAllowedAimAssistScreenPercentage = .04f;
	/// <summary>
	/// Holds the best target from the last search, or null when no opponent qualified.
	/// </summary>
	AimAssistTarget m_aimAssistTarget;
	readonly List<AimAssistTarget> m_aimAssistTargets = new List<AimAssistTarget>();//we preallocate this so that we don't garbage collect every frame
	/// <summary>
	/// World-unit padding added above, below and to each side of the collider bounds to form the
	/// assist area.
	/// </summary>
	readonly Vector2 m_aimAssistPadding = new Vector2(.5f, .5f);
	/// <summary>
	/// Maximum blend fraction toward the assist direction, which is then scaled by the target's
	/// score.
	/// </summary>
	readonly float m_aimAssistStrength = .25f;

	public Camera Camera { set { m_camera = value; } }

	public void FindAimAssistTarget(CharacterBase myPlayer)
	{
		m_aimAssistTargets.Clear();
		// Centre of the viewport, where the crosshair sits.
		Vector2 crosshair = new Vector2(.5f, .5f);
		for (int i = 0; i < GameManager.Minigame.players.Count; i++)
		{
			CharacterBase otherPlayer = GameManager.Minigame.players[i];
			if (otherPlayer.IsDead)
				continue;
			if (GameManager.PlayingTeamMode && otherPlayer.GamePlayer.GameTeam == myPlayer.GamePlayer.GameTeam)
				continue;

			Vector3 midPosOnScreen = m_camera.WorldToViewportPoint(otherPlayer.MidPoint);
			// A non-positive depth means the midpoint is behind the camera.
			if (midPosOnScreen.z <= 0)
				continue;

			float length = (m_camera.transform.position - otherPlayer.MidPoint).magnitude;

			if (length < m_minimumAimAssistDistance)
				continue;

			Vector3 top = otherPlayer.Controller.bounds.center + otherPlayer.Controller.bounds.extents.y * Vector3.up;
			Vector3 bottom = otherPlayer.Controller.bounds.center + otherPlayer.Controller.bounds.extents.y * Vector3.down;
			Vector3 left = otherPlayer.Controller.bounds.center + m_camera.transform.right * otherPlayer.Controller.bounds.extents.x;
			Vector3 right = otherPlayer.Controller.bounds.center - m_camera.transform.right * otherPlayer.Controller.bounds.extents.x;
			Vector3 topOnScreen = m_camera.WorldToViewportPoint(top);
			Vector3 bottomOnScreen = m_camera.WorldToViewportPoint(bottom);
			Vector3 leftOnScreen = m_camera.WorldToViewportPoint(left);
			Vector3 rightOnScreen = m_camera.WorldToViewportPoint(right);
			// Abs keeps the sizes positive whichever projected point ends up higher or further to
			// the right.
			float height = Mathf.Abs(topOnScreen.y - bottomOnScreen.y);
			float width = Mathf.Abs(leftOnScreen.x - rightOnScreen.x);

			Rect charRect = new Rect(midPosOnScreen.x - width / 2, midPosOnScreen.y - height / 2, width, height);

			Vector3 topAssistOnScreen = m_camera.WorldToViewportPoint(top + Vector3.up * m_aimAssistPadding.y);
			Vector3 bottomAssistOnScreen = m_camera.WorldToViewportPoint(bottom - Vector3.up * m_aimAssistPadding.y);
			Vector3 leftAssistOnScreen = m_camera.WorldToViewportPoint(left + m_camera.transform.right * m_aimAssistPadding.x);
			Vector3 rightAssistOnScreen = m_camera.WorldToViewportPoint(right - m_camera.transform.right * m_aimAssistPadding.x);

			float assistHeight = Mathf.Abs(topAssistOnScreen.y - bottomAssistOnScreen.y);
			float assistWidth = Mathf.Abs(leftAssistOnScreen.x - rightAssistOnScreen.x);

			// Both rects are centred on the projected midpoint, so they differ only by the padding
			// margin on each side.
			Rect charAimAssistAreaRect = new Rect(midPosOnScreen.x - assistWidth / 2, midPosOnScreen.y - assistHeight / 2, assistWidth, assistHeight);

			float aimAssistAreaScreenPercentage = charAimAssistAreaRect.size.x * charAimAssistAreaRect.size.y / (m_camera.rect.width * m_camera.rect.height);
			if (aimAssistAreaScreenPercentage > m_maximumAllowedAimAssistScreenPercentage)
				continue;

			if (charAimAssistAreaRect.Contains(crosshair))
			{
				float score = GetAimAssistScoreForTarget(crosshair, charRect, charAimAssistAreaRect);
				AimAssistTarget target = new AimAssistTarget()
				{
					PlayerIndex = i,
					AimAssistRect = charAimAssistAreaRect,
					Score = score
				};
				m_aimAssistTargets.Add(target);
			}
		}

		if (m_aimAssistTargets.Count > 1)
		{
			// The strict > comparison keeps the earliest player when scores tie.
			m_aimAssistTarget = m_aimAssistTargets[0];
			for (int i = 1; i < m_aimAssistTargets.Count; i++)
			{
				AimAssistTarget target = m_aimAssistTargets[i];
				if (target.Score > m_aimAssistTarget.Score)
				{
					m_aimAssistTarget = target;
				}
			}
		}
		else if (m_aimAssistTargets.Count == 1)
		{
			m_aimAssistTarget = m_aimAssistTargets[0];
		}
		else
		{
			m_aimAssistTarget = null;
		}
	}

	class AimAssistTarget
	{
		public int PlayerIndex;
		public Rect AimAssistRect;
		public float Score;
	}

	/// <summary>
	/// Returns 1 when the crosshair is inside the enemy rect. Otherwise the score falls linearly
	/// from 1 at the enemy edge to 0 at the assist edge.
	/// </summary>
	float GetAimAssistScoreForTarget(Vector2 screenCenter, Rect enemyRect, Rect enemyAimAssistAreaRect)
	{
		if (enemyRect.Contains(screenCenter))
		{
			return 1f;
		}
		else
		{
			Vector2 closest = screenCenter;
			float closestX = Mathf.Min(Mathf.Abs(closest.x - enemyRect.xMin), Mathf.Abs(closest.x - enemyRect.xMax));
			float closestY = Mathf.Min(Mathf.Abs(closest.y - enemyRect.yMax), Mathf.Abs(closest.y - enemyRect.yMin));

			float altX = (enemyAimAssistAreaRect.width - enemyRect.width) / 2;
			float altY = (enemyAimAssistAreaRect.height - enemyRect.height) / 2;

			// For example, if altY is 0.02 and closestY is 0.01, xScore is 1 - 0.01 / 0.02 = 0.5.
			float yScore = 1 - closestX / altX;
			float xScore = 1 - closestY / altY;

			// If the crosshair lies within the enemy's horizontal span, only vertical distance
			// counts. If it lies within the vertical span, horizontal distance counts. At a corner
			// the lower of the two scores is used.
			if (closest.x > enemyRect.xMin && closest.x < enemyRect.xMax)
			{
				return xScore;
			}
			else if (closest.y > enemyRect.yMin && closest.y < enemyRect.yMax)
			{
				return yScore;
			}
			else
			{
				return Mathf.Min(yScore, xScore);
			}
		}
	}

	public Vector2 ApplyAimAssistToInput(Vector2 input, float yRotationSpeed, float zRotationSpeed)
	{
		if (m_aimAssistTarget != null)
		{
			// Aims at the target's transform position, not at the midpoint used to find it.
			// PlayerIndex assumes the players list keeps its order since FindAimAssistTarget ran.
			Vector3 dir = GameManager.Minigame.players[m_aimAssistTarget.PlayerIndex].transform.position - m_camera.transform.position;

			float yRot;
			{
				Vector3 y = m_camera.transform.up;
				Vector3 projectedDir = Vector3.ProjectOnPlane(dir, m_camera.transform.up);
				// Signed yaw to the target in degrees, divided by yRotationSpeed and clamped to a
				// stick range of -1 to 1.
				yRot = Mathf.Clamp(Vector3.SignedAngle(m_camera.transform.forward, projectedDir, y) / yRotationSpeed, -1, 1);
			}
			float zRot;
			{
				Vector3 z = -m_camera.transform.right;
				Vector3 projectedDir = Vector3.ProjectOnPlane(dir, -m_camera.transform.right);
				// Same as the yaw step but for pitch: the direction is projected onto the plane
				// normal to the camera's left axis.
				zRot = Mathf.Clamp(Vector3.SignedAngle(m_camera.transform.forward, projectedDir, z) / zRotationSpeed, -1, 1);
			}

			Vector2 assist = new Vector2(yRot, zRot);
			// With a Score of 1 the blend is 0.25, so input (0, 0) and assist (1, 0) give (0.25,
			// 0).
			return Vector2.Lerp(input, assist, m_aimAssistStrength * m_aimAssistTarget.Score);
		}
		else
		{
			// With no target from the last search, the stick input passes through unchanged.
			return input;
		}
	}

	public void OnGUI()
	{
	}
}
