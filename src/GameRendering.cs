using UnityEngine;

/// <summary>
/// Common set of constant fields related to rendering.
/// </summary>
public class GameRendering
{
	/// <summary>
	/// Shader ID for InGame shader property g_TileDepth. Used to to an offset for tiles depth.
	/// </summary>
	public static readonly int c_TileDepthShaderID = Shader.PropertyToID("g_TileDepth");

	/// <summary>
	/// Shader ID for InGame shader property g_WaterLevel. Used to know where the top of the aqueous beverage is.
	/// </summary>
	public static readonly int c_WaterLevelShaderID = Shader.PropertyToID("g_WaterLevel");

	/// <summary>
	/// Shader ID for InGame shader property g_WaterBelowGradientHeight. Used to know whether the drink should be darkened when going under the water.
	/// </summary>
	public static readonly int c_WaterBelowGradientHeightShaderID = Shader.PropertyToID("g_WaterBelowGradientHeight");

	/// <summary>
	/// Shader ID for InGame shader property g_WaterTint.
	/// </summary>
	public static readonly int c_WaterTintShaderID = Shader.PropertyToID("g_WaterTint");

	/// <summary>
	/// Shader ID for InGame shader property g_NextWaterTint. Quite similar to <c>c_WaterTintShaderID</c> but used for transition.
	/// </summary>
	public static readonly int c_NextWaterTintShaderID = Shader.PropertyToID("g_NextWaterTint");

	/// <summary>
	/// Shader ID for InGame shader property g_WaterBelowDarkenFactor.
	/// </summary>
	public static readonly int c_WaterBelowDarkenFactorShaderID = Shader.PropertyToID("g_WaterBelowDarkenFactor");

	/// <summary>
	/// Water Shader ID for the color on top.
	/// </summary>
	public static readonly int c_WaterTopShaderID = Shader.PropertyToID("_TopColor");

	/// <summary>
	/// Water Shader ID for the color on bottom.
	/// </summary>
	public static readonly int c_WaterBottomShaderID = Shader.PropertyToID("_BottomColor");
}
