/*
 * Draws named sheet images, text, buttons, a slider and a toggle with Unity's immediate-mode GUI,
 * laid out in a 1024-by-768 design space. All positions are scaled by one factor, aspect, and
 * placed relative to the screen centre; CalcGuiRect refreshes the cached screen size first, so
 * layout follows resolution changes. Sheet items are looked up by name through GUIDataManager.
 * Each item is drawn by opening a group at its screen rect and drawing the whole style shifted by
 * the item's sheet position, so the group clips out that region. Text helpers set GUI.skin and
 * edit its Label style, and those edits carry into later calls.
 */
using System;
using UnityEngine;
using AssemblyCSharp;

public class BaseGUIFunctions : MonoBehaviour {

	/// <summary>
	/// This is the design resolution that Left, Top, width and height arguments are given in; its
	/// centre maps to the screen centre.
	/// </summary>
	public int initW = 1024;
	
	public int initH = 768;
	
	/// <summary>
	/// Starts at 0, so the first CalculateScreenScaleAspect call sees a change and recomputes.
	/// </summary>
	public int ScWidth;

	public int ScHeight;

	/// <summary>
	/// Uniform scale from design units to pixels: the smaller of width/1024 and height/768, so the
	/// whole design area fits on screen.
	/// </summary>
	public float aspect;
	
	public Vector2 CenterPoint;
	
	/// <summary>
	/// Indexed by the size tier from ConfigureFontSkins, so each font array needs at least three
	/// entries.
	/// </summary>
	public Font[] GUIFont_10;
	
	public Font[] GUIFont_20;
	
	public Font[] GUIFont_30;
	
	public Font[] GUIFont_40;

	
	public GUISkin FontSkin_10;
	public GUISkin FontSkin_20;
	public GUISkin FontSkin_30;
	public GUISkin FontSkin_40;
	
	/// <summary>
	/// Played by the button helpers on a click, so it must be assigned before a click is handled.
	/// </summary>
	public AudioSource ButtonSound;
	/// <summary>
	/// Shared by every toggle drawn through this component.
	/// </summary>
	private bool IsToggleMouseDown = false;

	public void ConfigureFontSkins()
	{
		// Font tier from screen height: below 480 gives 0, 480 to 599 gives 1, and 600 or more
		// gives 2. For example, a 720-high screen picks index 2.
		int cf = 0;
		if (ScHeight >= 480 && ScHeight < 600)
		{
			cf = 1;
		}
		if (ScHeight >= 600)
		{
			cf = 2;
		}
		
		// The text helpers draw through the Label style, so its font is set along with the skin's.
		FontSkin_10.font = FontSkin_10.label.font = GUIFont_10[cf];
		FontSkin_20.font = FontSkin_20.label.font = GUIFont_20[cf];
		FontSkin_30.font = FontSkin_30.label.font = GUIFont_30[cf];
		FontSkin_40.font = FontSkin_40.label.font = GUIFont_40[cf];
	}

	/// <summary>
	/// Example: on a 1280x720 screen, width gives 1.25 and height gives 0.9375, so aspect becomes
	/// 0.9375 and CenterPoint becomes (640, 360).
	/// </summary>
	public void CalculateScreenScaleAspect()
	{
		float oldAspect = aspect;
		int oldHeight = ScHeight;
		
		if (ScWidth != Screen.width || ScHeight != Screen.height)
		{
			ScWidth = Screen.width;
			ScHeight = Screen.height;
			CenterPoint = new Vector2(ScWidth / 2, ScHeight / 2);
			aspect = (float)ScWidth / (float)initW;
			if ((float)ScHeight / (float)initH < aspect)
				aspect = (float)ScHeight / (float)initH;
		}
		
		// Fonts are reconfigured when the scale or the screen height changes.
		if ( oldAspect != aspect || oldHeight != ScHeight )
		{
			ConfigureFontSkins();
		}
	}

	/// <summary>
	/// Scaled vector from a design point to the design centre (512, 384); at aspect 0.9375, the
	/// point (0, 0) gives (480, 360).
	/// </summary>
	public Vector2 CalcCenterOffset(int left, int top)
	{
		float X = initW / 2.0f - left;
		float Y = initH / 2.0f - top;
		return new Vector2(aspect * X, aspect * Y);
	}

	/// <summary>
	/// Places a whole 1024-unit sheet inside the current group, shifted left and up by the item's
	/// sheet position, so the group's bounds show only that item.
	/// </summary>
	public Rect CalcMapRect(int left, int top)
	{
		return new Rect(-aspect * left, -aspect * top, aspect * 1024f, aspect * 1024f);
	}

	/// <summary>
	/// Example on 1280x720: design rect (0, 0, 100, 50) becomes (640-480, 360-360, 93.75, 46.875),
	/// which is (160, 0, 93.75, 46.875).
	/// </summary>
	public Rect CalcGuiRect(Rect itemRect)
	{
		CalculateScreenScaleAspect();
		Vector2 offsetXY = CalcCenterOffset((int)itemRect.x, (int)itemRect.y);
		return (new Rect(CenterPoint.x - offsetXY.x, CenterPoint.y - offsetXY.y,
				aspect * itemRect.width, aspect * itemRect.height));
	}
	
	public Rect CalcGuiRect(int left, int top, int width, int height)
	{
		CalculateScreenScaleAspect();
		Vector2 offsetXY = CalcCenterOffset( left, top);
		return (new Rect(CenterPoint.x - offsetXY.x, CenterPoint.y - offsetXY.y,
				aspect * width, aspect * height));
	}
	
	/// <summary>
	/// Draws the style's active background at raw pixel Left/Top, sized longer screen side by
	/// shorter, with no design scaling.
	/// </summary>
	public void ShowGUIBGLabel(string name, GUIStyle style, int Left, int Top)
	{
		// Get the fullscreen rect of our label.
		int bigSide = (ScWidth <= ScHeight) ? ScHeight : ScWidth;
		int smallSide = (ScWidth <= ScHeight) ? ScWidth : ScHeight;
		GUI.DrawTexture(new Rect(Left, Top, bigSide, smallSide), style.active.background);
	}
	
	public void ShowGUILabel(string name, GUIStyle style, int Left, int Top)
	{
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height)));
		GUI.Label(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style);
		GUI.EndGroup();
	}

	public void ShowGUIText(int Left, int Top, int width, int height, string text, GUISkin textFont, Color32 textColor)
	{
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, width, height)));
		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(0, 0, width * aspect, height * aspect), text);  		
		GUI.EndGroup();
	}

	/// <summary>
	/// Unlike ShowGUIText, there is no group or centre offset; Left and Top are only scaled, so
	/// they count from the top-left of any enclosing group.
	/// </summary>
	public void ShowGUITextNoGrp(int Left, int Top, int width, int height, string text, GUISkin textFont, Color32 textColor)
	{
		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(Left * aspect, Top * aspect, width * aspect, height * aspect), text);  		
	}

	public void ShowGUITextNoGrp(int Left, int Top, int width, int height, string text, GUISkin textFont, Color32 textColor, TextAnchor anchor)
	{
		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = anchor;
		GUI.Label(new Rect(Left * aspect, Top * aspect, width * aspect, height * aspect), text);  		
	}

	public void ShowGUIText(int Left, int Top, int width, int height, string text, GUISkin textFont, Color32 textColor, TextAnchor anchor)
	{
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, width, height)));
		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = anchor;
		// Overflow clipping stays set on the skin's Label style after this call.
		labelStyle.clipping = TextClipping.Overflow;
		GUI.Label(new Rect(0, 0, width * aspect, height * aspect), text); 
		GUI.EndGroup();
	}

	public void ShowGUITextLabel(string name, GUIStyle style, int Left, int Top, string text, GUISkin textFont, Color32 textColor, int fixedHeight)
	{
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height)));
		GUI.Label(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style);
		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		// The scaled fixed height applies only to this label and is reset to 0 below, so later
		// labels with the same skin are not affected.
		labelStyle.fixedHeight = fixedHeight * aspect;
		GUI.Label(new Rect(0, 0, itemRect.width * aspect, itemRect.height * aspect), text);  		
		labelStyle.fixedHeight = 0;
		GUI.EndGroup();
	}
	
	public void ShowGUITextLabel(string name, GUIStyle style, int Left, int Top, string text, GUISkin textFont, Color32 textColor)
	{
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height)));
		GUI.Label(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style);
		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		// Clears any fixed height left on the shared style.
		labelStyle.fixedHeight = 0;
		GUI.Label(new Rect(0, 0, itemRect.width * aspect, itemRect.height * aspect), text);
		GUI.EndGroup();
	}

	/// <summary>
	/// Returns true only when GUI.Button reports the click; the text is drawn afterwards so it sits
	/// over the image.
	/// </summary>
	public bool ShowGUITextButton(string name, GUIStyle style, int Left, int Top, string text, GUISkin textFont, Color32 textColor)
	{
		bool ret = false;
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height)));
		if (GUI.Button(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style))
		{
			ButtonSound.PlayOneShot(ButtonSound.clip);
			ret = true;
		}

		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(0, 0, itemRect.width * aspect, itemRect.height * aspect), text);  		
		GUI.EndGroup();
		return ret;
	}
	
	/// <summary>
	/// offsetX, offsetY, width and height place the label in design units, measured from the
	/// button's top-left.
	/// </summary>
	public bool ShowGUIButtonLabel(string name, GUIStyle style, int Left, int Top, string labelText, int offsetX, int offsetY, int width, int height
								   , GUISkin textFont, Color32 textColor, TextAnchor alignment)
	{
		bool ret = false;
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height)));
		if (GUI.Button(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style))
		{
			ButtonSound.PlayOneShot(ButtonSound.clip);
			ret = true;
		}

		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = alignment;
		labelStyle.clipping = TextClipping.Overflow;
		GUI.Label(new Rect(offsetX * aspect, offsetY * aspect, width * aspect, height * aspect), labelText);  		
		GUI.EndGroup();
		return ret;
	}


	public bool ShowGUIButton(string name, GUIStyle style, int Left, int Top)
	{
		bool ret = false;
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height)));
		if (GUI.Button(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style))
		{
			ButtonSound.PlayOneShot(ButtonSound.clip);
			ret = true;
		}
		GUI.EndGroup();
		return ret;
	}

	/// <summary>
	/// Reports a hold, not a click: it returns true on each call while any touch lies in the item
	/// rect, which is widened by sensityX and sensityY split evenly on both sides.
	/// </summary>
	public bool ShowGUIActionPressButton(string name, GUIStyle style, GUIStyle styleDown, int Left, int Top, int sensityX, int sensityY)
	{
		bool ret = false;
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		Rect itemTouchRect = CalcGuiRect(new Rect(Left - sensityX / 2, Top - sensityY / 2,
					itemRect.width + sensityX, itemRect.height + sensityY));
		
		Vector2 vScreenHeight = new Vector2(0.0f, Screen.height);
		foreach (var touch in Input.touches)
		{
			// Touches count from the bottom-left, GUI rects from the top-left. Subtracting from
			// (0, Screen.height) and taking absolute values gives (x, height - y); for example,
			// touch (100, 700) on a 720-high screen becomes (100, 20).
			Vector2 vTouchPos = vScreenHeight - touch.position;
			Vector2 vTouchPosXY = new Vector2(Math.Abs(vTouchPos.x), Math.Abs(vTouchPos.y));

			if (itemTouchRect.Contains(vTouchPosXY))
			{
				ret = true;
				break;
			}
		}
		
	
		GUI.BeginGroup(CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height)));
		if (ret)
		{
			GUI.Label(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, styleDown);
		}
		else
		{
			GUI.Label(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style);
		}
		GUI.EndGroup();
		return ret;
	}

	/// <summary>
	/// Here Left, Top and the sensity margins are screen pixels; only the item size is scaled, and
	/// there is no centre offset.
	/// </summary>
	public bool ShowWideGUIActionPressButton(string name, GUIStyle style, GUIStyle styleDown, int Left, int Top, int sensityX, int sensityY)
	{
		bool ret = false;
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		Rect itemTouchRect = new Rect(Left - sensityX / 2, Top - sensityY / 2, itemRect.width * aspect + sensityX, itemRect.height * aspect + sensityY);
		
		Vector2 vScreenHeight = new Vector2(0.0f, Screen.height);
		foreach (var touch in Input.touches)
		{
			Vector2 vTouchPos = vScreenHeight - touch.position;
			Vector2 vTouchPosXY = new Vector2(Math.Abs(vTouchPos.x), Math.Abs(vTouchPos.y));
			
			if (itemTouchRect.Contains(vTouchPosXY))
			{
				ret = true;
				break;
			}
		}
		
		
		GUI.BeginGroup(new Rect(Left, Top, itemRect.width * aspect, itemRect.height * aspect));
		if (ret)
		{
			GUI.Label(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, styleDown);
		}
		else
		{
			GUI.Label(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style);
		}
		GUI.EndGroup();
		return ret;
	}

	/// <summary>
	/// Returns true while the left mouse button is held over the item; the button's own click
	/// result is ignored, so no sound plays.
	/// </summary>
	public bool ShowGUIPressButton(string name, GUIStyle style, int Left, int Top)
	{
		bool ret = false;
		Rect itemRect = GUIDataManager.GetSrGuiItemRect(name);
		Rect itemGuiRect = CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height));
		if (Input.GetMouseButton(0))
		{
			ret = itemGuiRect.Contains(Event.current.mousePosition);
		}
		
		GUI.BeginGroup(itemGuiRect);
		GUI.Button(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style);
		GUI.EndGroup();
		return ret;
	}

	/// <summary>
	/// Pointer position from the previous drag step.
	/// </summary>
	private Vector2 mLastMousePos { get; set; }
	
	/// <summary>
	/// The sheet region is fixed at (550, 975) rather than looked up by name. The text uses
	/// pushColor while the button is held or on its click.
	/// </summary>
	public bool ShowTextButton(string text, GUISkin textFont, Color32 textColor, Color32 pushColor, GUIStyle style, Rect itemRect)
	{
		bool ret = false;
		bool push = false;
		Rect itemGuiRect = CalcGuiRect(itemRect);
		if (Input.GetMouseButton(0) && itemGuiRect.Contains(Event.current.mousePosition))
		{
			push = true;
			mLastMousePos = Event.current.mousePosition;
		}
		GUI.BeginGroup(itemGuiRect);
		if (GUI.Button(CalcMapRect(550, 975), string.Empty, style))
		{
			ButtonSound.PlayOneShot(ButtonSound.clip);
			ret = true;
		}
		
		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = !( push || ret ) ? textColor : pushColor;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(0, 0, itemRect.width * aspect, itemRect.height * aspect), text);
		GUI.EndGroup();
		return ret;
	}

	/// <summary>
	/// sliderValue is a percentage from 0 to 100. The returned value must be passed back on the
	/// next call, and IsSliderSet is a caller-held flag that marks a drag in progress.
	/// </summary>
	public float ShowGUISlider(float sliderValue, ref bool IsSliderSet, string sliderBgName, string SliderBtnName, GUIStyle style, int CenterLeft, int CenterTop)
	{
		float retVal = sliderValue;
		
		Rect bgItemRect = GUIDataManager.GetSrGuiItemRect(sliderBgName);
		int bgTop = CenterTop - (int)(bgItemRect.height / 2.0f);
		GUI.BeginGroup(CalcGuiRect(new Rect(CenterLeft, bgTop, bgItemRect.width, bgItemRect.height)));
		GUI.Label(CalcMapRect((int)bgItemRect.x, (int)bgItemRect.y), string.Empty, style);
		GUI.EndGroup();

		Rect btnItemRect = GUIDataManager.GetSrGuiItemRect(SliderBtnName);
		// Knob travel is track width minus knob width, divided into 100 steps. For example, a
		// 300-wide track, a 40-wide knob and value 50 put the knob 130 units in.
		float btnOffset = (float)((bgItemRect.width - btnItemRect.width) / 100.0 * sliderValue);
		Rect btnRect = bgItemRect; 
		btnRect.x = CenterLeft + btnOffset;
		btnRect.y = CenterTop - btnItemRect.height / 2.0f;
		btnRect.width = btnItemRect.width;
		btnRect.height = btnItemRect.height;
		Rect itemGuiRect = CalcGuiRect(btnRect);
		
		if (Input.GetMouseButton(0))
		{
			Vector2 vScreen = GUIUtility.ScreenToGUIPoint(Event.current.mousePosition);
			// A drag starts only when a press lands on the knob; after that, it keeps moving while
			// the button is held, even off the knob.
			if (!IsSliderSet && itemGuiRect.Contains(vScreen))
			{
				IsSliderSet = true;
				mLastMousePos = Event.current.mousePosition;
			}
			else
			{
				if (IsSliderSet)
				{
					// Movement in screen pixels becomes design units, so the knob follows the pointer.
					float xOffset = (Event.current.mousePosition.x - mLastMousePos.x) / aspect;
					float fCalcOffset = btnOffset + xOffset;
					// Continuing the example at aspect 0.9375, a 26.25-pixel move is 28 units,
					// giving offset 158 and value 158 / 2.6 ≈ 60.8, clamped to 0–100.
					retVal = fCalcOffset / (float)((bgItemRect.width - btnItemRect.width) / 100.0);
					if (retVal < 0)
						retVal = 0;
					if (retVal > 100)
						retVal = 100;
					
					mLastMousePos = Event.current.mousePosition;
				}
			}
		}
		else
		{
			if (IsSliderSet)
			{
				if (Input.GetMouseButtonUp(0))
					IsSliderSet = false;
			}
		}
		
		GUI.BeginGroup(itemGuiRect);
		if (GUI.Button(CalcMapRect((int)btnItemRect.x, (int)btnItemRect.y), string.Empty, style))
		{
			ButtonSound.PlayOneShot(ButtonSound.clip);
		}
		GUI.EndGroup();
		
		return retVal;
	}

	/// <summary>
	/// Returns the new state. IsTogle is a copy, so the caller must store the result and pass it
	/// back.
	/// </summary>
	public bool ShowTogleButton(bool IsTogle, string TogleOnName, string ToggleOfName, GUIStyle style, int Left, int Top, int width, int height
								, string text, GUISkin textFont, Color32 textColor, int textPadding)
	{
		Rect itemRect;
		if (IsTogle)
		{
			// The sprite follows the state passed in, so a flip shows from the next call.
			itemRect = GUIDataManager.GetSrGuiItemRect(TogleOnName);
		}
		else
		{
			itemRect = GUIDataManager.GetSrGuiItemRect(ToggleOfName);
		}

		Rect itemGuiRect = CalcGuiRect(new Rect(Left, Top, itemRect.width, itemRect.height));
		// GetMouseButtonDown stays true for the whole frame, so repeated calls could flip more
		// than once; the flag allows one flip per press and is cleared by the first call after
		// that frame.
		if (Input.GetMouseButtonDown(0) && !IsToggleMouseDown)
		{
			Vector2 vScreen = GUIUtility.ScreenToGUIPoint(Event.current.mousePosition);
			if (itemGuiRect.Contains(vScreen))
			{
				IsToggleMouseDown = true;
				ButtonSound.PlayOneShot(ButtonSound.clip);
				IsTogle = !IsTogle;
			}
		}
		else if (!Input.GetMouseButtonDown(0) && IsToggleMouseDown)
		{
			IsToggleMouseDown = false;
		}
 		
		GUI.BeginGroup(itemGuiRect);
		GUI.Label(CalcMapRect((int)itemRect.x, (int)itemRect.y), string.Empty, style);
		GUI.EndGroup();

		// The caption sits textPadding design units right of Left and is left-aligned in a
		// width-by-height box.
		GUI.BeginGroup(CalcGuiRect(new Rect(Left + textPadding, Top, width, height)));
		GUI.skin = textFont;
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.MiddleLeft;
		GUI.Label(new Rect(0, 0, width * aspect, height * aspect), text);  		
		GUI.EndGroup();
		
		return IsTogle;
	}
}
