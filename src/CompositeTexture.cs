/*
 * Post effect built on PostEffectsBase that holds a composite shader, a target render texture,
 * zoom curve and time, brightness and fade.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CompositeTexture : PostEffectsBase
{
	
	public ResultSceenScene resultScreen;
	public RenderTexture target_tex;
	
	public Shader composite_shader;
	public AnimationCurve zoom_curve;
	public float zoom_time;

	public float brightness = 1;
	
	public float fade = 1;
	
	private Material composite_mat;

}
