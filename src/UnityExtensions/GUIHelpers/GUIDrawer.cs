/*
 * Immediate-mode drawing helpers for Unity's OnGUI pass: an aligned layout wrapper, a full-screen
 * gradient, a colored progress bar, and a centered message window built on the wrapper. Every
 * progress bar overload ends in the Vector2 version, which takes its center in screen coordinates
 * with y pointing up.
 */
using System;
using UnityEngine;
using UnityExtensions.ProceduralAssets;

namespace UnityExtensions.GUIHelpers
{
	public static class GUIDrawer
	{
		/// <summary>
		/// Fills the screen with one layout area. On each axis the chosen edge gets a fixed
		/// 10-pixel gap and the opposite side a flexible space, so content is pushed toward that
		/// edge; middle puts flexible space on both sides and centers it. The callback must keep
		/// its own Begin/End calls balanced.
		/// </summary>
		internal static void DrawGUIAligned(Action contentGUILayoutDrawer, OnGUIHorizontalAlign hAlign, OnGUIVerticalAlign vAlign, bool withBoxBackground)
		{
			// Resets any scaling or tint left by earlier GUI code so it does not affect this
			// layout.
			GUI.matrix = Matrix4x4.identity;
			GUI.color = Color.white;
			
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

			GUILayout.BeginVertical();

			if (vAlign == OnGUIVerticalAlign.top)
			{
				GUILayout.Space(10);
			}
			else
			{
				GUILayout.FlexibleSpace();
			}

			GUILayout.BeginHorizontal();

			if (hAlign == OnGUIHorizontalAlign.left)
			{
				GUILayout.Space(10);
			}
			else
			{
				GUILayout.FlexibleSpace();
			}

			if (withBoxBackground)
			{
				GUILayout.BeginVertical(ProceduralAssets.ProceduralAssets.GUISkin.box);
			}
			else
			{
				GUILayout.BeginVertical();
			}
			
			contentGUILayoutDrawer();

			GUILayout.EndVertical();

			if (hAlign == OnGUIHorizontalAlign.right)
			{
				GUILayout.Space(10);
			}
			else
			{
				GUILayout.FlexibleSpace();
			}
			
			GUILayout.EndHorizontal();

			if (vAlign == OnGUIVerticalAlign.bottom)
			{
				GUILayout.Space(10);
			}
			else
			{
				GUILayout.FlexibleSpace();
			}

			GUILayout.EndVertical();
			
			GUILayout.EndArea();
		}

		internal static void DrawFullScreenBackgroundGradient()
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), ProceduralAssets.ProceduralAssets.GradientTexture);
		}

		internal static void DrawProgressBar(Rect barGUIRectWithBG, float valueNormalized)
		{
			DrawProgressBar(barGUIRectWithBG, valueNormalized, Color.red, Color.yellow, Color.green);
		}

		internal static void DrawProgressBar(Rect barGUIRectWithBG, float valueNormalized, Color colorEmpty, Color colorHalf, Color colorFull)
		{
			// Flips the rect center from GUI space (y down) to screen space (y up), and the
			// Vector2 overload flips it back. With a screen height of 600, center y 100 becomes
			// 500, and the top edge comes back as 100 minus half the bar height.
			DrawProgressBar(new Vector2(barGUIRectWithBG.center.x, Screen.height - barGUIRectWithBG.center.y), new Vector2(barGUIRectWithBG.width, barGUIRectWithBG.height), valueNormalized,
							colorEmpty, colorHalf, colorFull);
		}

		internal static void DrawProgressBar(Vector2 barCenter, Vector2 barSizeWithBG, float valueNormalized)
		{
			DrawProgressBar(barCenter, barSizeWithBG, valueNormalized, Color.red, Color.yellow, Color.green);
		}
		
		internal static void DrawProgressBar(Vector2 barCenter, Vector2 barSizeWithBG, float valueNormalized, Color colorEmpty, Color colorHalf, Color colorFull)
		{
			float x = barCenter.x - barSizeWithBG.x * 0.5f;
			float y = Screen.height - barCenter.y - barSizeWithBG.y * 0.5f;

			GUI.Box(new Rect(x, y, barSizeWithBG.x, barSizeWithBG.y), string.Empty);
			// Below 0.5 the color blends from empty to half, and at or above 0.5 from half to
			// full, so 0.25 gives the midpoint of empty and half. Color.Lerp clamps its factor,
			// but the fill width below uses the raw value.
			GUI.color = valueNormalized < 0.5f 
				? Color.Lerp(colorEmpty, colorHalf, valueNormalized * 2f)
				: Color.Lerp(colorHalf, colorFull, valueNormalized * 2 - 1f);
			// The fill is inset 2 pixels on every side, so a bar 104 wide at 0.5 fills 50 pixels.
			GUI.DrawTexture(new Rect(x + 2, y + 2, (barSizeWithBG.x - 4) * valueNormalized, barSizeWithBG.y - 4), ProceduralAssets.ProceduralAssets.WhitePoint);
			GUI.color = Color.white;
		}

		internal static void DrawMessageWindow(string message, string[] buttonTexts, Action[] buttonActons)
		{
			Action inWindow = () =>
							  {
								  GUI.depth = -10;
								  GUILayout.BeginVertical();

								  GUILayout.Label(message);

								  GUILayout.BeginHorizontal();

								  // buttonActons is indexed together with buttonTexts, so it needs
								  // at least as many entries. A click runs its action during that
								  // same GUI pass.
								  for (int i = 0; i < buttonTexts.Length; i++)
								  {
								  	if (GUILayout.Button(buttonTexts[i]))
								  	{
								  		buttonActons[i]();
								  	}
								  }

								  GUILayout.EndHorizontal();

								  GUILayout.EndVertical();
							  };

			DrawGUIAligned(inWindow, OnGUIHorizontalAlign.middle, OnGUIVerticalAlign.middle, true);
		}
	}
}
