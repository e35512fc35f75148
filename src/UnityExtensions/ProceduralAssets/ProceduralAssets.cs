/*
 * Builds small textures in code and a GUI skin from them. Each one is created on first property
 * access and then cached in a static field guarded by its own initialized flag. The private
 * builders fill RGBA32 pixel arrays for bordered, gradient and two-tone button images. The GUISkin
 * getter combines these into box, button, toggle, label, text field and slider styles.
 */
using UnityEngine;

namespace UnityExtensions.ProceduralAssets {
	static class ProceduralAssets {
		#region WhitePoint
		static bool whitePointInitialized = false;
		static Texture2D whitePoint;
		internal static Texture2D WhitePoint {
			get {
				// The first read creates and uploads the 1x1 white texture; later reads return the
				// same object.
				if(!whitePointInitialized) {
					whitePoint = new Texture2D(1, 1);
					whitePoint.SetPixel(0, 0, Color.white);
					whitePoint.Apply();

					whitePointInitialized = true;
				}
				return whitePoint;
			}
		}
		#endregion
		#region Gradient texture
		static bool gradientTextureInitialized = false;
		static Texture2D gradientTexture;
		internal static Texture2D GradientTexture {
			get {
				if(!gradientTextureInitialized) {
					gradientTexture = GetTextureGradient(new Color32(70, 70, 100, 255), new Color32(70, 100, 70, 255));

					gradientTextureInitialized = true;
				}
				return gradientTexture;
			}
		}
		#endregion


		/// <summary>
		/// SetPixels32 fills rows from the bottom of the texture upward, so the first pair of
		/// pixels is the bottom row. Clamp stops the top and bottom colors from wrapping into each
		/// other when the image is stretched.
		/// </summary>
		static Texture2D GetTextureGradient (Color32 top, Color32 bottom) {
			Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			Color32[] pixels = new Color32[]{
				bottom, bottom,
				top, top,
			};
			texture.SetPixels32(pixels);
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.Apply();
			return texture;
		}
		/// <summary>
		/// Produces a 4x4 image: a one-pixel ring of the border color around a 2x2 center. The
		/// styles that use it set a RectOffset border, so the ring stays unscaled while the center
		/// stretches.
		/// </summary>
		static Texture2D GetTextureBordered (Color32 border, Color32 center) {
			Texture2D texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
			Color32[] pixels = new Color32[]{
				border, border, border, border,
				border, center, center, border,
				border, center, center, border,
				border, border, border, border,
			};
			texture.SetPixels32(pixels);
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.Apply();
			return texture;
		}
		/// <summary>
		/// This is the same ring as GetTextureBordered, but the center has the bottom color in its
		/// lower row and the top color in its upper row.
		/// </summary>
		static Texture2D GetTextureBorderedGradient (Color32 border, Color32 top, Color32 bottom) {
			Texture2D texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
			Color32[] pixels = new Color32[]{
				border, border, border, border,
				border, bottom, bottom, border,
				border, top, top, border,
				border, border, border, border,
			};
			texture.SetPixels32(pixels);
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.Apply();
			return texture;
		}
		/// <summary>
		/// The lerp factor is the border's alpha, so an alpha of 0 makes the edge color equal the
		/// fill color and no ring shows. For the hover border (50,50,50,200) over (75,75,125,255),
		/// t is about 0.78, which gives red near 55.
		/// </summary>
		static Texture2D GetButtonTexture (Color32 topLeft, Color32 bottomRight, Color32 border) {
			Texture2D texture = new Texture2D(8, 8, TextureFormat.RGBA32, false);
			Color32 borderTopLeft = Color32.Lerp(topLeft, border, (float)border.a / 255);
			Color32 borderBottomRight = Color32.Lerp(bottomRight, border, (float)border.a / 255);
			Color32[] pixels = new Color32[64];
			for(byte y = 0; y < 8; ++y) {
				for(byte x = 0; x < 8; ++x) {
					// The index y + x*8 makes x the row and y the column. Therefore "y <= x"
					// selects the upper-left triangle, diagonal included, because rows count up
					// from the bottom. For example, x=7, y=0 is index 56, the top-left corner, and
					// gets topLeft.
					bool topLeftOrBottomRight = y <= x;
					// The outer two pixels on every side form the border ring, leaving a 4x4
					// interior.
					bool edge = (y <= 1) || (y >= 6) || (x <= 1) || (x >= 6);
					if(edge && topLeftOrBottomRight)
						pixels[y + x * 8] = borderTopLeft;
					if(edge && !topLeftOrBottomRight)
						pixels[y + x * 8] = borderBottomRight;
					if(!edge && topLeftOrBottomRight)
						pixels[y + x * 8] = topLeft;
					if(!edge && !topLeftOrBottomRight)
						pixels[y + x * 8] = bottomRight;
				}
			}
			texture.SetPixels32(pixels);
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.Apply();
			return texture;
		}

		#region GUISkin
		static bool gUISkinInitialized = false;
		static GUISkin gUISkin;
		internal static GUISkin GUISkin {
			get {
				if(!gUISkinInitialized) {
					// box style
					GUIStyle boxStyle = new GUIStyle();
					boxStyle.normal.background = GetTextureBordered(new Color32(255, 255, 255, 255), new Color32(50, 50, 50, 100));
					boxStyle.normal.textColor = new Color32(200, 200, 200, 255);
					boxStyle.border = new RectOffset(2, 2, 2, 2);
					boxStyle.padding = new RectOffset(4, 4, 4, 4);
					boxStyle.margin = new RectOffset(2, 2, 2, 2);
					boxStyle.fontSize = 12;
					boxStyle.alignment = TextAnchor.MiddleCenter;

					// button style
					GUIStyle buttonStyle = new GUIStyle();
					// Off and on textures differ only in the upper-left color. The hover variants
					// differ only in the border tint and are used for the pressed (active) state.
					Texture2D buttonNormal			= GetButtonTexture(new Color32(75, 75, 125, 255),		new Color32(25, 25, 25, 255), new Color32(0, 0, 0, 0));
					Texture2D buttonHover			= GetButtonTexture(new Color32(75, 75, 125, 255),		new Color32(25, 25, 25, 255), new Color32(50, 50, 50, 200));
					Texture2D buttonNormalOn		= GetButtonTexture(new Color32(25, 150, 25, 255),		new Color32(25, 25, 25, 255), new Color32(0, 0, 0, 0));
					Texture2D buttonHoverOn			= GetButtonTexture(new Color32(25, 150, 25, 255),		new Color32(25, 25, 25, 255), new Color32(50, 50, 50, 200));

					Color32 textNormal = new Color32(200, 200, 200, 255);
					Color32 textHover = new Color32(255, 255, 128, 255);

					buttonStyle.normal.background = buttonNormal;
					// Hover and focus keep the normal texture; only the text color changes to
					// yellow.
					buttonStyle.hover.background = buttonNormal;
					buttonStyle.focused.background = buttonNormal;
					buttonStyle.active.background = buttonHover;
					buttonStyle.normal.textColor = textNormal;
					buttonStyle.hover.textColor = textHover;
					buttonStyle.focused.textColor = textHover;
					buttonStyle.active.textColor = textHover;

					// The on* states apply while a toggle is checked. The toggle reuses this style
					// (see the skin assignment below), so a checked toggle shows a green
					// upper-left half.
					buttonStyle.onNormal.background = buttonNormalOn;
					buttonStyle.onHover.background = buttonNormalOn;
					buttonStyle.onFocused.background = buttonNormalOn;
					buttonStyle.onActive.background = buttonHoverOn;
					buttonStyle.onNormal.textColor = textNormal;
					buttonStyle.onHover.textColor = textHover;
					buttonStyle.onFocused.textColor = textHover;
					buttonStyle.onActive.textColor = textHover;

					buttonStyle.border = new RectOffset(4, 4, 4, 4);
					buttonStyle.padding = new RectOffset(4, 4, 4, 4);
					buttonStyle.margin = new RectOffset(2, 2, 2, 2);
					buttonStyle.fontSize = 12;
					buttonStyle.alignment = TextAnchor.MiddleCenter;

					// label style
					GUIStyle labelStyle = new GUIStyle();
					// Both colors are fully transparent, so labels draw no visible background.
					labelStyle.normal.background = GetTextureGradient(new Color32(0, 0, 0, 0), new Color32(0, 0, 0, 0));
					labelStyle.normal.textColor = new Color32(200, 200, 200, 255);
					labelStyle.padding = new RectOffset(4, 4, 4, 4);
					labelStyle.margin = new RectOffset(2, 2, 2, 2);
					labelStyle.fontSize = 12;
					labelStyle.alignment = TextAnchor.MiddleCenter;

					// text field style
					GUIStyle textStyle = new GUIStyle();
					// Parameters are border, then top, then bottom. The result is a yellow ring
					// with a translucent black upper row and an olive lower row.
					textStyle.normal.background = GetTextureBorderedGradient(new Color32(200, 200, 0, 255), new Color32(0, 0, 0, 128), new Color32(128, 128, 64, 128));
					textStyle.normal.textColor = new Color32(255, 255, 255, 255);
					textStyle.border = new RectOffset(2, 2, 1, 1);
					textStyle.padding = new RectOffset(4, 4, 4, 4);
					textStyle.margin = new RectOffset(2, 2, 2, 2);
					textStyle.fontSize = 12;
					textStyle.fontStyle = FontStyle.Bold;
					textStyle.alignment = TextAnchor.MiddleCenter;

					// horizontal slider
					GUIStyle horizontalSliderStyle = new GUIStyle();
					horizontalSliderStyle.normal.background = GetTextureBordered(new Color32(255, 255, 255, 255), new Color32(50, 50, 50, 100));
					horizontalSliderStyle.border = new RectOffset(2, 2, 2, 2);
					horizontalSliderStyle.padding = new RectOffset(2, 2, 2, 2);
					horizontalSliderStyle.margin = new RectOffset(2, 2, 3, 3);
					horizontalSliderStyle.fixedHeight = 20;
					
					// horizontal slider thumb
					GUIStyle horizontalSliderThumsStyle = new GUIStyle();
					// The thumb gets a white ring with blue above green. The fixed size keeps it
					// at 12x16 whatever the slider's height.
					horizontalSliderThumsStyle.normal.background = GetTextureBorderedGradient(
						new Color32(255, 255, 255, 255),
						new Color32(0, 0, 255, 255),
						new Color32(0, 255, 0, 255));
					horizontalSliderThumsStyle.border = new RectOffset(2, 2, 1, 1);
					horizontalSliderThumsStyle.fixedHeight = 16;
					horizontalSliderThumsStyle.fixedWidth = 12;

					// Assigning null makes GUI.skin fall back to Unity's default skin. That skin
					// object is then taken and its styles are replaced. NodeBase.OnGUI reads this
					// property, so the first build there runs inside an OnGUI call.
					GUI.skin = null;
					gUISkin = GUI.skin;
					gUISkin.box = boxStyle;
					gUISkin.button = buttonStyle;
					gUISkin.label = labelStyle;
					gUISkin.toggle = buttonStyle;
					gUISkin.textField = textStyle;
					gUISkin.horizontalSlider = horizontalSliderStyle;
					gUISkin.horizontalSliderThumb = horizontalSliderThumsStyle;

					// The flag is set only after every style is assigned.
					gUISkinInitialized = true;
				}
				return gUISkin;
			}
		}
		#endregion
	}
}
